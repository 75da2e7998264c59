/// <summary>
/// Settings of the path-following units.
/// </summary>
public enum GAME_MODE { _2D, _3D }

public enum PATH_QUALITY { Low, Medium, High }

public enum PATH_TYPE { Straight, Curved }

public enum FollowType { Waypoint, Line, Guide }

public enum LoopType { Once, Once_Destroy, Loop, Cycle, Pingpong }
