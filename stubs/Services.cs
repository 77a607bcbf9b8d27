// Stand-ins for the ad service and the app store's billing, which are not here. The ad service
// shows no video and answers that the ad was watched to the end. The store answers every purchase
// as not paid; only a test's own call to AnswerPaidForTest makes it answer paid.
using System;
using UnityEngine;

namespace Services
{
    public static class AdService
    {
        public static void Show(string placement, Action<bool> onFinished)
        {
            Debug.Log("ad: " + placement);
            onFinished(true);
        }
    }

    public static class Store
    {
        static bool answerPaid;

        public static void AnswerPaidForTest(bool paid) { answerPaid = paid; }

        public static void Purchase(string productId, Action<bool> onResult)
        {
            Debug.Log("store: " + productId + (answerPaid ? " paid" : " not paid"));
            onResult(answerPaid);
        }
    }
}
