/*
 * Starts the Windows Forms application with visual styles on and an XQTradeApplyFrm as its main
 * form.
 */
using System;
using System.Windows.Forms;

namespace TradeObjTest
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new XQTradeApplyFrm());
        }
    }
}
