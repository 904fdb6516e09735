/// <summary>
/// The workbench; only its disassemble tabs are part of this build.
/// </summary>
public class Panel_Workbench : Panel_Base
{
	public enum ETAB_DISASSEMBLE
	{
		PC,
		ITEM
	}
}
