/// <summary>
/// Plain record of one launcher profile: game version, Forge flag, download and image links, RAM,
/// password, creator and whether options are forced.
/// </summary>
public class Profiles
{
	public string name;
	public string version;
	public bool isForge;
	public string profileLink;
	public int ram;
	public string profileVersion;
	public string description;
	public string imageLink;
	public string password;
	public bool forcingOptions;
	public string creator;
}
