/*
 * Builds two- and three-element Tuple values, with type arguments inferred from the arguments.
 */
using System;

public static class Tuple
{
	public static Tuple<T1, T2> Create<T1, T2>(T1 first, T2 second)
	{
		return new Tuple<T1, T2>(first, second);
	}

	public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 first, T2 second, T3 third)
	{
		return new Tuple<T1, T2, T3>(first, second, third);
	}
}
