/// <summary>
/// Holds index-aligned arrays of award kinds, times and amounts.
/// </summary>
public class Reward {
	public AwardType[] awards;
	public int[] times;
	public int[] values;

	public Reward(AwardType[] a, int[] t, int[] v) {
		awards = a;
		times = t;
		values = v;
	}
}
