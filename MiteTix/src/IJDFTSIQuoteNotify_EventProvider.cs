/*
 * Connects .NET event handlers to a COM source object through its connection point for one event
 * interface, opening that connection lazily on the first subscription. Each add method takes a
 * lock on the instance, calls Init if no connection point is held, creates a fresh sink helper,
 * registers it with Advise, and stores the returned cookie and the handler in that helper before
 * keeping it in the shared list. Each remove method finds the first helper holding an equal
 * handler for its event, unregisters it by cookie, and on removing the last helper releases the
 * connection point so a later add reconnects. All add and remove methods share one lock, one list
 * and one connection point, so subscriptions to different events are serialized against each
 * other.
 */
namespace MiteTix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal sealed partial class IJDFTSIQuoteNotify_EventProvider : IJDFTSIQuoteNotify_Event, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and read only by Init, which asks it for the connection
        /// point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per subscription, across all events; it is null before the first
        /// add and again after the last helper is removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value here is what tells an add method to call Init, and what the last removal
        /// restores.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the event interface and starts an empty helper list;
        /// callers run it under the instance lock.
        /// </summary>
        private void Init()
        {
	        System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // The Guid(byte[]) constructor requires exactly 16 bytes and throws otherwise.
            Guid IID_IJDFTSIQuoteNotify = new Guid(new byte[] { 0x3b, 190, 0x5b, 0x79, 0x16, 6, 0x18, 0x49, 0xb1, 0xdf, 0x5e, 0x76, 0xf8, 0xf2, 0x70, 0xd0 });
            m_ConnectionPointContainer.FindConnectionPoint(ref IID_IJDFTSIQuoteNotify, out pCP);
            m_ConnectionPoint = pCP;
            // A new list is made on each Init, so the list and the connection point become
            // non-null together and are cleared together by the last removal.
            m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnSymbolSunrise(IJDFTSIQuoteNotify_OnSymbolSunriseEventHandler value)
        {
			// Locking on the instance makes this add exclusive with every other add and remove
			// method of this class, since they all change the same list and connection point.
			Monitor.Enter(this);
            try
            {
                IJDFTSIQuoteNotify_SinkHelper helper;
                int cookie;
                // Only the first subscription, or the first one after everything was removed,
                // connects to the source.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IJDFTSIQuoteNotify_SinkHelper();
                // Advise runs before the helper is stored, so if it throws the finally block
                // releases the lock and nothing is left in the list.
                m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is what Unadvise needs later to detach exactly this helper.
                helper.m_dwCookie = cookie;
                helper.m_OnSymbolSunriseDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes one subscription whose handler equals the given one; a handler that was never
        /// added, or a call before any add, changes nothing.
        /// </summary>
        public void remove_OnSymbolSunrise(IJDFTSIQuoteNotify_OnSymbolSunriseEventHandler value)
        {
  	        Monitor.Enter(this);
            try
            {
                // Null when nothing is subscribed, so there is nothing to search or unadvise.
                if (this.m_aEventSinkHelpers != null)
                {
                    // The count is taken before any removal and later tells whether the removed
                    // helper was the last one.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IJDFTSIQuoteNotify_SinkHelper sink = (IJDFTSIQuoteNotify_SinkHelper) this.m_aEventSinkHelpers[i];
                        // The null check skips helpers whose handler field for this event was
                        // never set by this class; delegate Equals matches on the same target and
                        // method.
                        if ((sink.m_OnSymbolSunriseDelegate != null) && sink.m_OnSymbolSunriseDelegate.Equals(value))
                        {
                            // The loop returns straight after this removal, so the shift of later
                            // indices by RemoveAt never affects the search.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            // With two helpers the count is 2 and the connection stays open; with
                            // one helper the count is 1, the list is now empty, and the connection
                            // is released.
                            if (count <= 1)
                            {
                                // Releasing the runtime wrapper and nulling both fields returns
                                // the object to its unconnected state, so the next add calls Init
                                // again.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Only the first matching helper is removed; a handler added twice
                            // needs two remove calls.
                            return;
                        }
                    }
                }
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same flow as the sunrise add, but stores the handler in the tick field of its own new
        /// helper.
        /// </summary>
        public void add_OnSymbolTick(IJDFTSIQuoteNotify_OnSymbolTickEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                IJDFTSIQuoteNotify_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IJDFTSIQuoteNotify_SinkHelper();
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnSymbolTickDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches only on the tick handler field; helpers for other events are passed over.
        /// </summary>
        public void remove_OnSymbolTick(IJDFTSIQuoteNotify_OnSymbolTickEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IJDFTSIQuoteNotify_SinkHelper sink = (IJDFTSIQuoteNotify_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((sink.m_OnSymbolTickDelegate != null) && sink.m_OnSymbolTickDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Each subscription gets its own helper and its own Advise cookie, even when the same
        /// handler is added again.
        /// </summary>
        public void add_OnSymbolRefresh(IJDFTSIQuoteNotify_OnSymbolRefreshEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                IJDFTSIQuoteNotify_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IJDFTSIQuoteNotify_SinkHelper();
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnSymbolRefreshDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removing the last refresh handler also closes the connection when no other event's
        /// helpers remain, because the count covers the shared list.
        /// </summary>
        public void remove_OnSymbolRefresh(IJDFTSIQuoteNotify_OnSymbolRefreshEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IJDFTSIQuoteNotify_SinkHelper sink = (IJDFTSIQuoteNotify_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((sink.m_OnSymbolRefreshDelegate != null) && sink.m_OnSymbolRefreshDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// A system status subscription opens the shared connection point just as any symbol event
        /// does.
        /// </summary>
        public void add_OnSystemStatus(IJDFTSIQuoteNotify_OnSystemStatusEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                IJDFTSIQuoteNotify_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IJDFTSIQuoteNotify_SinkHelper();
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnSystemStatusDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// If the list holds helpers for other events, count stays above 1 and the connection point
        /// is kept.
        /// </summary>
        public void remove_OnSystemStatus(IJDFTSIQuoteNotify_OnSystemStatusEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IJDFTSIQuoteNotify_SinkHelper sink = (IJDFTSIQuoteNotify_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((sink.m_OnSystemStatusDelegate != null) && sink.m_OnSystemStatusDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the handler in the tick list field; tick and tick list handlers are kept in
        /// separate fields.
        /// </summary>
        public void add_OnSymbolTickList(IJDFTSIQuoteNotify_OnSymbolTickListEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                IJDFTSIQuoteNotify_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IJDFTSIQuoteNotify_SinkHelper();
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnSymbolTickListDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unadvise uses the cookie saved when this helper was added.
        /// </summary>
        public void remove_OnSymbolTickList(IJDFTSIQuoteNotify_OnSymbolTickListEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IJDFTSIQuoteNotify_SinkHelper sink = (IJDFTSIQuoteNotify_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((sink.m_OnSymbolTickListDelegate != null) && sink.m_OnSymbolTickListDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            finally
            {
				Monitor.Exit(this);
            }
        }
 
        /// <summary>
        /// A failure inside Init or Advise leaves the list as it was, and the finally block still
        /// releases the lock.
        /// </summary>
        public void add_OnSymbolHistData(IJDFTSIQuoteNotify_OnSymbolHistDataEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                IJDFTSIQuoteNotify_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IJDFTSIQuoteNotify_SinkHelper();
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnSymbolHistDataDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search, unadvise and release steps as the other remove methods, keyed on the
        /// historical data handler field.
        /// </summary>
        public void remove_OnSymbolHistData(IJDFTSIQuoteNotify_OnSymbolHistDataEventHandler value)
        {
			Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
					
                    for (int i = 0; i < count; i++)
                    {
                        IJDFTSIQuoteNotify_SinkHelper sink = (IJDFTSIQuoteNotify_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((sink.m_OnSymbolHistDataDelegate != null) && sink.m_OnSymbolHistDataDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            finally
            {
				Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer; no connection is made until the first add.
        /// </summary>
        public IJDFTSIQuoteNotify_EventProvider(object RCWFromCP)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) RCWFromCP;
        }

        /// <summary>
        /// Runs the finalizer logic now, then tells the garbage collector not to run it again for
        /// this object.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }

    }
}
