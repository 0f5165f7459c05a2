namespace Nornevik.Util
{
    /// <summary>
    /// Argument checks that throw through <see cref="Error"/>.
    /// </summary>
    public static class Validator
    {
        public static void AssertNotNull<T>(T value, string paramName)
        {
            if (value == null)
                throw Error.ArgumentNull(paramName);
        }
    }
}
