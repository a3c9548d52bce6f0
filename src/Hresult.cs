/*
 * Applies the HRESULT rule that a non-negative status, such as 0 or 1, counts as success.
 */
namespace CustomBA
{
    internal class Hresult
    {
        public static bool Succeeded(int status)
        {
            return status >= 0;
        }
    }
}
