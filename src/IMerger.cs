/*
 * Declares the single Merge operation that both merger routes implement.
 */
namespace Lorrevel
{
    interface IMerger
    {
        void Merge();
    }
}
