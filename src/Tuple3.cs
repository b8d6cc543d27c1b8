/// <summary>
/// A triple whose items are read as _1, _2 and _3.
/// </summary>
public class Tuple<T1, T2, T3>
{
	public readonly T1 _1;
	public readonly T2 _2;
	public readonly T3 _3;

	public Tuple(T1 first, T2 second, T3 third)
	{
		_1 = first;
		_2 = second;
		_3 = third;
	}
}
