// A stand-in for the ProBuilder plug-in: src/ imports its namespace and uses nothing from it.
namespace ProBuilder2.Common
{
    /// <summary>
    /// Makes the namespace exist.
    /// </summary>
    class Namespace
    {
    }
}
