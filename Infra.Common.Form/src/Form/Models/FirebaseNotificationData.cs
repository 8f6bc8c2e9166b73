/*
 * Holds a notification type and an item ID, with the ID defaulting to -1.
 */
namespace Infra.Common.Form.Models
{
    public class FirebaseNotificationData
    {
        public string Notify_Type;
        public bool Has_Notify_Item_ID;
        public int Notify_Item_ID = -1;
    }
}
