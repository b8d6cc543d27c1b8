/// <summary>
/// How the pooling system treats a request for an object.
/// </summary>
public enum PoolType
{
	DEFAULT,
	MANDATORY,
	LIMIT,
	SUPRESS_WARNING
}
