/*
 * A unit of work run through a single Execute call.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    internal interface ICommand
    {
        void Execute();
    }
}
