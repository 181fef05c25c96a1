/// <summary>
/// Empty singleton whose only member is a public parameterless constructor.
/// </summary>
public class User : Singleton<User>
{
    public User()
    { }
}
