/// <summary>
/// How the pooling system treats a request for an object. DEFAULT is the mandatory kind (an empty
/// pool makes a new object): BlockerManager uses the object it asks for with DEFAULT unchecked.
/// </summary>
public enum PoolType
{
	MANDATORY,
	DEFAULT = MANDATORY,
	LIMIT,
	SUPRESS_WARNING
}
