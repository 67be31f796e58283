// Stands in for the native analytics SDK class com.privacy.sdk.EventManager, which EventController
// reaches through AndroidJavaClass. It reports itself initialised and records every event in NativeLog.
namespace NativeSdk
{
    [UnityEngine.JavaClass("com.privacy.sdk.EventManager")]
    public class EventManager
    {
        static EventManager instance;

        public static EventManager getInstance(object context)
        {
            return instance ??= new EventManager();
        }

        public bool isInitSuccessful()
        {
            return true;
        }

        public void logEvent(string eventName, string json, double value)
        {
            NativeLog.Add("EventManager", "logEvent", eventName, json, value);
        }

        public void addResourceSourceEventWithFlowType(string currency, float amount, string itemType, string itemId)
        {
            NativeLog.Add("EventManager", "addResourceSourceEventWithFlowType", currency, amount, itemType, itemId);
        }

        public void addResourceSinkEventWithFlowType(string currency, float amount, string itemType, string itemId)
        {
            NativeLog.Add("EventManager", "addResourceSinkEventWithFlowType", currency, amount, itemType, itemId);
        }

        public void logPurchaseEvent(string currency, int amount, string itemType, string itemId, string carType,
            string receipt, string store, string signature)
        {
            NativeLog.Add("EventManager", "logPurchaseEvent", currency, amount, itemType, itemId, carType, receipt, store, signature);
        }

        public void addProgressionEventWithProgressionStatus(int state, string progression01, string progression02,
            string progression03, double score)
        {
            NativeLog.Add("EventManager", "addProgressionEventWithProgressionStatus", state, progression01, progression02, progression03, score);
        }

        public void setCustomDimension(int index, string dimension)
        {
            NativeLog.Add("EventManager", "setCustomDimension", index, dimension);
        }
    }
}
