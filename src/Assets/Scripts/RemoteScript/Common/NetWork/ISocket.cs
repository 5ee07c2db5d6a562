/*
 * Two enums of packet options: four priorities and eight reliability modes. Each ends with a
 * NUMBER_OF_ entry whose implicit value equals the count before it, 4 and 8, and can serve as an
 * upper bound.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum PacketPriority
        {
            IMMEDIATE_PRIORITY,
            HIGH_PRIORITY,
            MEDIUM_PRIORITY,
            LOW_PRIORITY,
            NUMBER_OF_PRIORITIES
        };

        enum PacketReliability
        {
            UNRELIABLE,
            UNRELIABLE_SEQUENCED,
            RELIABLE,
            RELIABLE_ORDERED,
            RELIABLE_SEQUENCED,
            UNRELIABLE_WITH_ACK_RECEIPT,
            RELIABLE_WITH_ACK_RECEIPT,
            RELIABLE_ORDERED_WITH_ACK_RECEIPT,

            NUMBER_OF_RELIABILITIES
        };
    }
}
