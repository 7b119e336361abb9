/// <summary>
/// Marks a field that the inspector shows but does not let anyone edit.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class ReadOnlyAttribute : System.Attribute
{
}
