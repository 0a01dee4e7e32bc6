/*
 * Message categories, from system messages to school announcements; Unknown is zero.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum MessageType
    {
        Unknown,
        System,
        District,
        Promotion,
        DistrictAnnouncement,
        DistrictWideAnnouncement,
        SchoolAnnouncement
    }
}
