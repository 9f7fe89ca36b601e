/*
 * Three event kinds, New, Open and Delete, valued zero to two.
 */
namespace Lorvolin.RapidConfiguration.Recent
{
    internal enum RecentEventType
    {
        New, Open, Delete
    }
}
