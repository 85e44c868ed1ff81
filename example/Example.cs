using System;
using TradeObjTest;
using XQTradeAPITest;

/// <summary>
/// A caller of XQTradeApiMgr: logs in as a customer of stubs/broker.txt, lists the accounts, places one
/// stock order and queries it, printing each event. Run from run/ by `make example`.
/// </summary>
static class Example
{
    static void Main()
    {
        var mgr = new XQTradeApiMgr();
        int nErrCode = 0;
        string sErrMsg = "";
        if (!mgr.Init(Environment.CurrentDirectory + "\\DLL\\apiKGIAP.dll", ref nErrCode, ref sErrMsg)) { return; }
        mgr.InitDas("das.test", ref nErrCode, ref sErrMsg);
        mgr.OnDataResponseEvent += (nEventID, sData) => Console.WriteLine("Event " + nEventID + ": " + sData);

        const string sUID = "A123456789";
        if (!mgr.Login("", sUID, "1234", ref nErrCode, ref sErrMsg)) { Console.WriteLine("Login: " + sErrMsg); return; }
        string sAccountList = mgr.GetAccountList(sUID);
        Console.WriteLine("GetAccountList: " + sAccountList);

        string sAccountID = sAccountList.Split(';')[0].Split(',')[(int)AccountResponse.ID];
        Console.WriteLine("Stock_NewOrder: " + mgr.Stock_NewOrder(sAccountID, int.Parse(DateTime.Today.ToString("yyyyMMdd")), 0, 0, 1, "2330", 1, 0, "600", "", 0, 0, 0));
        Console.WriteLine("Stock_QueryOrder: " + mgr.Stock_QueryOrder(sAccountID, 1));

        mgr.Logout(sUID);
        mgr.Fini();
    }
}
