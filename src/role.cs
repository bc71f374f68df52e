/// <summary>
/// Enumerates four roles, the last of them being Nothing.
/// </summary>
public enum role
{
    Cthulu,
    Radio,
    Scientist,
    Nothing
}
