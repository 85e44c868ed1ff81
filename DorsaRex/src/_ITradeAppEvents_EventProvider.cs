/*
 * Turns a COM connection-point event source into a .NET event. Each handler added to
 * OnDataResponse gets its own sink object, advised on the source's connection point, and removing
 * that handler unadvises its sink. The connection point is looked up lazily on the first add and
 * released when the last sink goes, so a later add looks it up again. Add and remove both lock on
 * this instance.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace DorsaRex
{
    internal sealed partial class _ITradeAppEvents_EventProvider : _ITradeAppEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Asks the container for the connection point of the event interface with this GUID and
        /// starts an empty sink list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint ppCP = null;
            Guid iID = new Guid(new byte[]
			{
				214,
				83,
				156,
				11,
				179,
				132,
				26,
				70,
				185,
				189,
				67,
				239,
				87,
				202,
				196,
				72
			});
            this.m_ConnectionPointContainer.FindConnectionPoint(ref iID, out ppCP);
            this.m_ConnectionPoint = ppCP;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public event _ITradeAppEvents_OnDataResponseEventHandler OnDataResponse
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    // The connection point is null both before the first add and after the last
                    // remove, so either case triggers a fresh lookup.
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _ITradeAppEvents_SinkHelper sinkHelper = new _ITradeAppEvents_SinkHelper();
                    int dwCookie = 0;
                    // Every add advises a separate sink, so adding the same delegate twice
                    // registers two sinks with distinct cookies.
                    this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
                    // The cookie is kept on the sink because Unadvise needs it to detach exactly
                    // this sink.
                    sinkHelper.m_dwCookie = dwCookie;
                    sinkHelper.m_OnDataResponseDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int i = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _ITradeAppEvents_SinkHelper sinkHelper = (_ITradeAppEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                                // Only the first matching sink is removed, so a delegate added
                                // twice must be removed twice.
                                if (sinkHelper.m_OnDataResponseDelegate != null && sinkHelper.m_OnDataResponseDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(i);
                                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                    // The count was read before RemoveAt, so a value of 1 means
                                    // the list is now empty. With two sinks, removing one keeps
                                    // the connection point.
                                    if (count <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                i++;
                            }
                            while (i < count);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        public _ITradeAppEvents_EventProvider(object eventSource)
        {
            // The cast throws if the source does not implement IConnectionPointContainer.
            this.m_ConnectionPointContainer = (IConnectionPointContainer)eventSource;
        }

        public void Dispose()
        {
            // Finalize is invoked through reflection, then finalization is suppressed so it does
            // not run again later.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            GC.SuppressFinalize(this);
        }
    }
}
