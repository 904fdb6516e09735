public class GameManager : SingleTon<GameManager>
{
	// 1 or -1: the direction of the disassemble sort, shared by both of its tables.
	public int InvertSort = 1;
}
