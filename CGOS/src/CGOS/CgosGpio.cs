/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace CGOS
{
    internal class CgosGpio
    {
        public CgosGpio()
        {
        }
    }
}
