/// <summary>
/// Attribute that takes a type argument and stores nothing from it.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute {
    public MonoPInvokeCallbackAttribute(System.Type type) {
    }
}
