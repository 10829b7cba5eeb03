/// <summary>
/// The Unity layers of the game's scenes, by index (a value is used directly as
/// GameObject.layer): the engine's built-in ones, then the game's own from 8.
/// </summary>
public enum eLayer
{
	Default = 0,
	TransparentFX = 1,
	IgnoreRaycast = 2,
	Water = 4,
	UI = 5,
	Actors = 8,
	SceneNodes = 9,
	Trigger = 10,
	IgnorePathTrigger = 11,
	Obstacles = 12,
	TriggerObstacles = 13,
	IgnoreRayCastObstacles = 14,
	BlockPath = 15,
}
