/*
 * Handles payment-result messages in order: the order id is stored on GameManager, a successful
 * payment starts a native query with that id, and a successful query adds stars for
 * GameManager.productID. Every handler also appends its status to messageText when that field is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class listener : MonoBehaviour
{
    public Text messageText;

    // Use this for initialization
    void Start ()
    {
        messageText.text = string.Empty;
    }
	
	// Update is called once per frame
	void Update () 
	{
	}



    void OnPay_OrderId(string orderId){
        print("OrderId = "+orderId);
        if(messageText){
            messageText.text += "OrderId = "+orderId;
        }

        // Kept on GameManager so OnPay_Succeed can pass the same order id to the query.
        GetComponent<GameManager>().orderID = orderId;
    }
    void OnPay_Succeed(string s){
        if(messageText){
            messageText.text +="Pay Succeed";
        }
        print("Pay Succeed");

        AndroidJavaClass plugin=new AndroidJavaClass("cn.bmob.pay.UnityHelper");
        plugin.CallStatic("query",new object[]{GetComponent<GameManager>().orderID,"GameManager"});//调用android中的query静态方法
    }
    void OnPay_Fail(string reason){
        print("Pay Fail, "+reason);
        if(messageText){
            messageText.text += "Pay Fail, "+reason;
        }
    }
    void OnQuery_Succeed(string state){
        if(messageText){
            messageText.text += "query Pay Succeed";
        }
        print("query Pay Succeed");

        int starNum=0;
        // An unmatched productID leaves starNum at 0, so Star is still set and saved but does not
        // change.
        switch(GetComponent<GameManager>().productID)
        {
        case "com.lanvitix.mcxxl.20star":
            starNum=20;
            break;
        case "com.lanvitix.mcxxl.50star":
            starNum=50;
            break;
        case "com.lanvitix.mcxxl.70star":
            starNum=70;
            break;
        case "com.lanvitix.mcxxl.100star":
            starNum=100;
            break;
        case "com.lanvitix.mcxxl.150star":
            starNum=150;
            break;
        case "com.lanvitix.mcxxl.200star":
            starNum=200;
            // Only the largest pack also hides giftPanel, and only when it is showing.
            if(GetComponent<GameManager>().giftPanel.activeSelf){
                GetComponent<GameManager>().giftPanel.SetActive(false);
            }
            break;
        default:
            break;
        }
        // Goes through the Star setter, so the new total is saved at once, e.g. 50 stars plus a
        // 20-star pack stores 70.
        DataManager.GetInstance().Star+= starNum;
    }
    void OnQuery_Fail(string reason){
        print("query Pay Fail, "+reason);
        if(messageText){
            messageText.text += "query Pay Fail, "+reason;
        }
    }
}
