/// <summary>
/// One paint of a car: its 1-based number and a texture name, or a colour name for cars 2 and 5.
/// </summary>
public class Carcolors {
	public int number;
	public string color;
}
