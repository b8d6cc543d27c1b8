// The easing type is the Interpolate script's; the game's data and fields name it EaseType.
global using EaseType = Interpolate.EaseType;
