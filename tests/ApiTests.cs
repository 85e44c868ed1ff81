/*
 * Exercises XQTradeApiMgr through xUnit facts, each run inside Ui.Run so the manager works on an
 * STA thread and the text of each message box it shows is collected for assertions. Helpers create
 * a manager bound to the test DAS, log in with fixed customer credentials, place a buy or sell of
 * 2330 on a shared trade date, and pull single fields or the "Data" rows out of JSON replies with
 * LitJson. The facts cover permission checks, account records, settings validation, stock,
 * futures/options and Hong Kong order flows, event delivery, MIX queries, and the guards that stop
 * calls made before a successful Init.
 */
using System.Collections.Generic;
using LitJson;
using Xunit;
using XQTradeAPITest;

namespace TradeObjTest.Tests
{
    public class ApiTests
    {
        /// <summary>
        /// The stock and futures account IDs below both embed this UID, which is how the tests tie
        /// them to the logged-in customer.
        /// </summary>
        const string Uid = "A123456789";
        const string Stk = "9A95-A123456789-0012345";
        const string Tfx = "F020000-A123456789-0098765";
        /// <summary>
        /// Passed as the trade date to every order and position call, so positions from the orders
        /// placed here are queried on the same date.
        /// </summary>
        const int Date = 20261213;

        /// <summary>
        /// Fails the test on a rejected login and uses the returned error text as the assertion
        /// message.
        /// </summary>
        static void Login(XQTradeApiMgr mgr, string sUid, string sPwd)
        {
            int nStatus = 0;
            string sErrMsg = "";
            Assert.True(mgr.Login("", sUid, sPwd, ref nStatus, ref sErrMsg), sErrMsg);
        }

        /// <summary>
        /// NewMgr's default also calls InitDas with das.test, so the returned manager is ready for
        /// order calls under Uid.
        /// </summary>
        static XQTradeApiMgr LoggedIn()
        {
            var mgr = Ui.NewMgr();
            Login(mgr, Uid, "1234");
            return mgr;
        }

        static string Get(string sReply, string sKey) => JsonUtil.GetJsonDataString(JsonMapper.ToObject(sReply), sKey);

        static JsonData Rows(string sReply) => JsonMapper.ToObject(sReply)["Data"];

        /// <summary>
        /// Arguments are positional; nBS 1 is used for buys and 2 for sells in these tests, and
        /// only the OID of the reply is returned.
        /// </summary>
        static string StockOrder(XQTradeApiMgr mgr, string sAccount, int nBS, int nQty, string sPrice)
        {
            return Get(mgr.Stock_NewOrder(sAccount, Date, 0, 0, nBS, "2330", nQty, 0, sPrice, "", 0, 0, 0), "OID");
        }

        [Fact]
        public void Login_WithoutPermission_PointsToTheSigningPage()
        {
            Ui.Run(() =>
            {
                var mgr = Ui.NewMgr();
                int nStatus = 0;
                string sErrMsg = "";
                // B223456789 is expected to fail login for lack of permission, with the error text
                // naming that.
                Assert.False(mgr.Login("", "B223456789", "5678", ref nStatus, ref sErrMsg));
                Assert.Contains("權限", sErrMsg);
                Assert.False(mgr.CheckXQApiPermit("B223456789"));
                string sUrl = "";
                mgr.GetXQTradeSignUrl(ref sUrl);
                // The signing URL is expected to be built from the DAS name given to InitDas.
                Assert.Equal("https://das.test/Sign", sUrl);
            });
        }

        [Fact]
        public void Accounts_CountRecordAndList()
        {
            var boxes = Ui.Run(() =>
            {
                var mgr = LoggedIn();
                // Index 1 is the futures account, so the record fields below are checked against
                // Tfx.
                Assert.Equal(2, mgr.GetAccountCount(Uid));
                var record = mgr.GetAccount(1, Uid).Split(',');
                Assert.Equal(Tfx, record[(int)AccountResponse.ID]);
                Assert.Equal("王小明", record[(int)AccountResponse.Name]);
                Assert.Equal(Uid, record[(int)AccountResponse.UID]);
                Assert.Equal(Securities.TFX, record[(int)AccountResponse.Type]);
                // The list is the records of all indexes joined with ';', in index order.
                Assert.Equal(mgr.GetAccount(0, Uid) + ";" + mgr.GetAccount(1, Uid), mgr.GetAccountList(Uid));
                // An out-of-range index returns an empty string and also shows one message box,
                // checked after the thread ends.
                Assert.Equal("", mgr.GetAccount(2, Uid));
            });
            Assert.Contains("帳號索引超出範圍", Assert.Single(boxes));
        }

        [Fact]
        public void Settings_EchoTypeInRangeAndLotSize()
        {
            var boxes = Ui.Run(() =>
            {
                var mgr = LoggedIn();
                // (2, 2) is accepted while (1, 3) is rejected; each rejection here shows one box,
                // so the boxes come back in call order: EchoType first, then LotSizeData.
                Assert.True(mgr.SetEchoType(2, 2));
                Assert.False(mgr.SetEchoType(1, 3));
                Assert.True(mgr.SetLotSizeData("2330,1000"));
                Assert.False(mgr.SetLotSizeData(""));
            });
            Assert.Equal(2, boxes.Count);
            Assert.Contains("EchoType", boxes[0]);
            Assert.Contains("LotSizeData", boxes[1]);
        }

        [Fact]
        public void StockOrder_NewChangeQuantityAndPriceCancel()
        {
            Ui.Run(() =>
            {
                var mgr = LoggedIn();
                // Buys 3 shares of 2330 at 600; the OID is reused for every later change and
                // cancel.
                string sOID = Get(mgr.Stock_NewOrder(Stk, Date, 0, 0, 1, "2330", 3, 0, "600", "", 0, 0, 1), "OID");
                // Raises the volume from 3 to 5, which the queried Qty of 5 confirms.
                Assert.Equal("1", Get(mgr.Stock_ModifyOrderVol(Stk, Date, 0, 0, sOID, "", "2330", 1, 5, 3, 0, 0, 0, "", 0, "600", 0, 3), "ResultOK"));
                // This second volume request is expected to be refused, leaving the order at 5.
                Assert.Equal("0", Get(mgr.Stock_ModifyOrderVol(Stk, Date, 0, 0, sOID, "", "2330", 1, 0, 5, 0, 0, 0, "", 0, "600", 0, 5), "ResultOK"));
                // Moves the price from 600 to 610, which the query then reports.
                Assert.Equal("1", Get(mgr.Stock_ModifyOrderPrice(Stk, Date, 0, 0, sOID, "", "2330", 1, 5, 5, 0, 0, 0, "610", 0, "600", 0, 5), "ResultOK"));
                var order = Rows(mgr.Stock_QueryOrder(Stk, 1))[0];
                Assert.Equal("5", order["Qty"].ToString());
                Assert.Equal("610", order["Price"].ToString());
                Assert.Equal("1", order["PreOrder"].ToString());
                // The first cancel succeeds and the order's status becomes Cancelled.
                Assert.Equal("1", Get(mgr.Stock_CancelOrder(Stk, Date, 0, 0, sOID, "", "2330", 1, 5, 5, 0, 0), "ResultOK"));
                Assert.Equal("Cancelled", Rows(mgr.Stock_QueryOrder(Stk, 1))[0]["Status"].ToString());
                // Cancelling an already cancelled order and cancelling an unknown OID are both
                // refused.
                Assert.Equal("0", Get(mgr.Stock_CancelOrder(Stk, Date, 0, 0, sOID, "", "2330", 1, 5, 5, 0, 0), "ResultOK"));
                Assert.Equal("0", Get(mgr.Stock_CancelOrder(Stk, Date, 0, 0, "999", "", "2330", 1, 5, 5, 0, 0), "ResultOK"));
                // An account belonging to another customer is refused under this login.
                Assert.Equal("0", Get(mgr.Stock_NewOrder("9A95-B223456789-0054321", Date, 0, 0, 1, "2330", 1, 0, "600", "", 0, 0, 0), "ResultOK"));
            });
        }

        [Fact]
        public void StockQueries_CrossingOrdersFillAtTheWorkingPrice()
        {
            Ui.Run(() =>
            {
                var mgr = Ui.NewMgr();
                const string sOther = "9A95-C123456780-0067890";
                Login(mgr, "C123456780", "4321");
                // The other customer sells 2 at 590 and logs out, leaving that sell resting for
                // the buy below.
                StockOrder(mgr, sOther, 2, 2, "590");
                mgr.Logout("C123456780");
                Login(mgr, Uid, "1234");
                // The buy of 3 at 600 crosses the resting sell: 2 fill at the resting price of 590
                // and 1 stays working, so Qty reads 1 and MatchQty 2.
                StockOrder(mgr, Stk, 1, 3, "600");
                var order = Rows(mgr.Stock_QueryOrder(Stk, 1))[0];
                Assert.Equal("1", order["Qty"].ToString());
                Assert.Equal("2", order["MatchQty"].ToString());
                var fill = Rows(mgr.Stock_QueryMatch(Stk, 1))[0];
                Assert.Equal("2", fill["Qty"].ToString());
                Assert.Equal("590", fill["Price"].ToString());
                var position = Rows(mgr.Stock_QueryPosition(Stk, Date, 1))[0];
                Assert.Equal("2330", position["ProductID"].ToString());
                Assert.Equal("2", position["Qty"].ToString());
                // Logout with an empty UID is followed by a fresh login on the same manager to
                // read the seller's side.
                mgr.Logout("");
                Login(mgr, "C123456780", "4321");
                // The seller's position is the mirror of the buyer's +2, and its order is fully
                // filled.
                Assert.Equal("-2", Rows(mgr.Stock_QueryPosition(sOther, Date, 1))[0]["Qty"].ToString());
                Assert.Equal("Filled", Rows(mgr.Stock_QueryOrder(sOther, 1))[0]["Status"].ToString());
            });
        }

        [Fact]
        public void FutOptAndHongKong_OrdersQueriesAndSymbols()
        {
            var boxes = Ui.Run(() =>
            {
                var mgr = LoggedIn();
                // Buys 2 TXF at 18000, then raises it to 3 lots and reprices it to 18100.
                string sOID = Get(mgr.FutOpt_NewOrder(Tfx, Date, 0, "TXF", 1, 0, "18000", 2, 0, 0, "", 0, 0), "OID");
                Assert.Equal("1", Get(mgr.FutOpt_ModifyOrderVol(Tfx, Date, sOID, "", 3, 0, 2, 0, 0, 0, "", 0, "TXF", "", 1, 0, 0, 0), "ResultOK"));
                Assert.Equal("1", Get(mgr.FutOpt_ModifyOrderPrice(Tfx, Date, sOID, "", 3, 0, 3, 0, 0, 0, "18100", 0, "TXF", "", 1, 0, 0, 0), "ResultOK"));
                // A sell of 1 at 18050 crosses the working buy and fills at the buy's 18100; the
                // rest of the buy is then cancelled.
                mgr.FutOpt_NewOrder(Tfx, Date, 0, "TXF", 2, 0, "18050", 1, 0, 0, "", 0, 0);
                Assert.Equal("1", Get(mgr.FutOpt_CancelOrder(Tfx, Date, sOID, "", 2, 0, 2, 1, 0, "TXF", "", 1, 0, 0, 0), "ResultOK"));
                var orders = Rows(mgr.FutOpt_QueryOrder(Tfx, 1));
                Assert.Equal("Cancelled", orders[0]["Status"].ToString());
                Assert.Equal("Filled", orders[1]["Status"].ToString());
                Assert.Equal("18100", Rows(mgr.FutOpt_QueryMatch(Tfx, 1))[0]["Price"].ToString());
                // The buy fill and the sell fill sit in the same account, so the open-interest
                // quantity nets to 0.
                Assert.Equal("0", Rows(mgr.FutOpt_QueryOI(Tfx, Date, 1))[0]["Qty"].ToString());
                // Futures fills are not expected among the stock account's matches.
                Assert.Equal(0, Rows(mgr.Stock_QueryMatch(Stk, 1)).Count);

                // Buys 100 of 00700 at 300, raises it to 200, then sells 50 at 300 in the same
                // account, which fills 50 of the buy and leaves Qty 150.
                sOID = Get(mgr.HK_NewOrder(Stk, Date, 0, 0, 1, "00700", 100, 0, "300", 0), "OID");
                Assert.Equal("1", Get(mgr.HK_ModifyOrder(Stk, Date, 0, 0, sOID, "00700", 1, 100, 200, 0, 0), "ResultOK"));
                mgr.HK_NewOrder(Stk, Date, 0, 0, 2, "00700", 50, 0, "300", 0);
                Assert.Equal("150", Rows(mgr.HK_QueryOrder(Stk, 1))[0]["Qty"].ToString());
                // Both sides of that one cross are listed as matches, and the position nets to 0.
                Assert.Equal(2, Rows(mgr.HK_QueryMatch(Stk, 1)).Count);
                Assert.Equal("0", Rows(mgr.HK_QueryPosition(Stk, Date, 1))[0]["Qty"].ToString());

                string sSymbols = "";
                // Type 4 returns the two Hong Kong symbol IDs; type 8 is refused and shows the
                // single box asserted below.
                Assert.True(mgr.GetSymbolIDsForApi(ref sSymbols, 4));
                Assert.Equal("00700,00005", sSymbols);
                Assert.False(mgr.GetSymbolIDsForApi(ref sSymbols, 8));
            });
            Assert.Single(boxes);
        }

        [Fact]
        public void Events_OrderReportArrivesWithItsEventID()
        {
            var events = new List<KeyValuePair<int, string>>();
            string sOID = null;
            Ui.Run(() =>
            {
                var mgr = LoggedIn();
                // The handler is attached after login, so only the order report of the next order
                // is captured.
                mgr.OnDataResponseEvent += (nEventID, sData) => events.Add(new KeyValuePair<int, string>(nEventID, sData));
                sOID = StockOrder(mgr, Stk, 1, 1, "600");
            });
            // The list is filled on the UI thread and read only after Run has joined it; exactly
            // one event, with ID 1, carries the new order's OID.
            Assert.Equal(1, Assert.Single(events).Key);
            Assert.Equal(sOID, Get(events[0].Value, "OID"));
        }

        [Fact]
        public void TestAndMixQueryData()
        {
            string sReply = null;
            var boxes = Ui.Run(() =>
            {
                var mgr = LoggedIn();
                // Test shows one box whose JSON includes the DAS name and an open session.
                mgr.Test();
                string sOID = StockOrder(mgr, Stk, 1, 1, "600");
                // MIX_QueryData dispatches on the action name with JSON parameters;
                // StockQueryOrder returns the same rows as Stock_QueryOrder, so the first row is
                // the order just placed.
                sReply = mgr.MIX_QueryData(Stk, "StockQueryOrder", "{\"ForceQuery\":\"1\",\"TT\":\"\"}");
                Assert.Equal(sOID, Rows(sReply)[0]["OID"].ToString());
                // An unknown action yields an ErrorMsg that names it.
                Assert.Contains("NoSuchAction", Get(mgr.MIX_QueryData(Stk, "NoSuchAction", "{}"), "ErrorMsg"));
            });
            Assert.Contains("\"TradeDas\":\"das.test\"", Assert.Single(boxes));
            Assert.Contains("\"Session\":\"open\"", boxes[0]);
        }

        [Fact]
        public void CallsBeforeInitOrWithMissingLibraryStopAtCheckDLLStatus()
        {
            var boxes = Ui.Run(() =>
            {
                int nStatus = 0;
                string sErrMsg = "";
                // Login on a manager that was never initialized fails, and Init with a missing
                // library fails; the three boxes arrive in call order, one from each call
                // including GetAccountCount, which then returns 0.
                Assert.False(new XQTradeApiMgr().Login("", Uid, "1234", ref nStatus, ref sErrMsg));
                var mgr = new XQTradeApiMgr();
                Assert.False(mgr.Init(Ui.RunDir + "\\DLL\\missing.dll", ref nStatus, ref sErrMsg));
                Assert.Equal(0, mgr.GetAccountCount(Uid));
            });
            Assert.Equal(3, boxes.Count);
            Assert.StartsWith("m_XQTradeAPI 初始化失敗", boxes[0]);
            Assert.StartsWith("XQTradeAPI DLL 初始化失敗", boxes[1]);
            Assert.StartsWith("m_apiXQTradeCallFunction 初始化失敗", boxes[2]);
        }
    }
}
