/// <summary>
/// Kinds of key. Keys are counted per kind, and light doors take Light keys.
/// </summary>
public enum KeyType
{
	Light
}
