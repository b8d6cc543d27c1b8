/*
 * Exception whose message names a command that no controller handled.
 */
using System;

public class UnhandledCommandException : Exception
{
	public UnhandledCommandException(string cmd) : base("No controller found to handle command '"+cmd+"'")
	{
		
	}
}
