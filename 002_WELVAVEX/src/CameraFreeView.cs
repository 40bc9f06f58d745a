/// <summary>
/// Camera left where it is placed: it follows no target, only the base FOV and shake updates run.
/// </summary>
public class CameraFreeView : CameraBase
{
}
