/// <summary>
/// Holds one participant's name, level and kill count for the ranking list.
/// </summary>
public class UserData
{
    public string username;
    public int level;
    public int kills;
}
