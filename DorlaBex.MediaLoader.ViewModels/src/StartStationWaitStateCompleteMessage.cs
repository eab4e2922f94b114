/*
 * An empty marker message type; its only information is its type.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class StartStationWaitStateCompleteMessage
    {

    }
}
