/*
 * Initialises the native payment helper with an app id on Start. It then draws two immediate-mode
 * buttons that each request a 0.02 payment through the helper's static pay method. The two calls
 * differ only in product name, description and the payment-type argument.
 */
using UnityEngine;


public class pay : MonoBehaviour
{
    // Use this for initialization
    void Start () 
    {
        AndroidJavaClass plugin=new AndroidJavaClass("cn.bmob.pay.UnityHelper");
        plugin.CallStatic("init",new object[]{"你的appId"});
    }
    
    // Update is called once per frame
    void Update () 
    {
    
    }

    void OnGUI(){
        // OnGUI runs several times per frame, but Button returns true only for the click event, so
        // pay is called once per click.
        if(GUI.Button(new Rect(100,100,120,40),"支付宝支付0.02元")){
            print("zhifubao");
            AndroidJavaClass plugin=new AndroidJavaClass("cn.bmob.pay.UnityHelper");
            plugin.CallStatic("pay",new object[]{"商品名1","描述1","0.02","0","unityObj"});//调用android中的pay静态方法，支付类型为支付宝，方法参数蚕食请参照bmob官方文档https://www.bmob.cn/doc/unity#pay-init
        }
        if(GUI.Button(new Rect(300,100,120,40),"微信支付0.02元")){
            print("weixin");
            AndroidJavaClass plugin=new AndroidJavaClass("cn.bmob.pay.UnityHelper");
            plugin.CallStatic("pay",new object[]{"商品名2","描述2","0.02","1","unityObj"});//调用android中的pay静态方法，支付类型为微信支付
        }
    }
}
