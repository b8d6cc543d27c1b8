/// <summary>
/// Four items read as _1 to _4.
/// </summary>
public class Tuple<T1, T2, T3, T4>
{
	public readonly T1 _1;
	public readonly T2 _2;
	public readonly T3 _3;
	public readonly T4 _4;

	public Tuple(T1 first, T2 second, T3 third, T4 fourth)
	{
		_1 = first;
		_2 = second;
		_3 = third;
		_4 = fourth;
	}
}
