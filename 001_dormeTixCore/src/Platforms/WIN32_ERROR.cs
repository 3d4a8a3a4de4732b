namespace dormeTix.Core.Platforms;

/// <summary>
/// Win32 error codes.
/// </summary>
public enum WIN32_ERROR
{
    ACCESS_DENIED = 5
}
