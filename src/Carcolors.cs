/// <summary>
/// One paint of a car: a texture name, or a colour name for cars 2 and 5.
/// </summary>
public class Carcolors {
	public string color;
}
