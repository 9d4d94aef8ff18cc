/// <summary>
/// A hero skill of a level file's CS line: which skill, the goal colour it collects, the count
/// that charges it and its own parameter (targets per volley).
/// </summary>
public class M_CollegeSkill
{
	public M_CollegeSkillIndex Index;
	public Collections Collections;
	public int NeedCount;
	public int PrivateParameter;
}
