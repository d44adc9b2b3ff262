// Stand-in for the payment service's bridge, the Java class cn.bmob.pay.UnityHelper that the game
// reaches through AndroidJavaClass. It takes no payment: it answers unpaid, by sending OnPay_Fail to
// the named object, as the Java side sends its answers. Only a test's own call sets paysForTest.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cn.bmob.pay
{
    public static class UnityHelper
    {
        // Set by a test alone: then pay sends a new order id and success, and query knows that order.
        public static bool paysForTest;
        private static List<string> paidOrders = new List<string>();

        public static void init(string appKey)
        {
        }

        public static void pay(string goodsName, string description, string price, string payType, string objectName)
        {
            if (!paysForTest)
            {
                Send(objectName, "OnPay_Fail", "not paid");
                return;
            }
            string orderId = Guid.NewGuid().ToString("N");
            paidOrders.Add(orderId);
            Send(objectName, "OnPay_OrderId", orderId);
            Send(objectName, "OnPay_Succeed", orderId);
        }

        public static void query(string orderId, string objectName)
        {
            if (paidOrders.Contains(orderId))
            {
                Send(objectName, "OnQuery_Succeed", "paid");
            }
            else
            {
                Send(objectName, "OnQuery_Fail", "no paid order " + orderId);
            }
        }

        private static void Send(string objectName, string methodName, string value)
        {
            GameObject receiver = GameObject.Find(objectName);
            if (receiver)
            {
                receiver.SendMessage(methodName, value);
            }
        }
    }
}
