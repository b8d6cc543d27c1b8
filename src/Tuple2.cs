/// <summary>
/// A pair whose items are read as _1 and _2.
/// </summary>
public class Tuple<T1, T2>
{
	public readonly T1 _1;
	public readonly T2 _2;

	public Tuple(T1 first, T2 second)
	{
		_1 = first;
		_2 = second;
	}
}
