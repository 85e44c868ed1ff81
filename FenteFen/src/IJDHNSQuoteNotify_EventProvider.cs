/*
 * Bridges .NET event subscriptions to COM connection-point notifications for the IJDHNSQuoteNotify
 * source interface. A container object passed to the constructor is searched lazily, on the first
 * subscription, for the matching connection point. Every add_ call creates its own sink helper,
 * advises it on that connection point and keeps it in a list shared by all six event kinds. Each
 * remove_ call finds the first helper holding an equal delegate for that kind, unadvises it by
 * cookie, and releases the connection point once the last helper is gone, so a later add_ starts
 * over through Init.
 */
namespace FenteFen
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;

    internal sealed partial class IJDHNSQuoteNotify_EventProvider : IJDHNSQuoteNotify_Event, IDisposable
    {
        #region IJDHNSQuoteNotify_EventProvider
        /// <summary>
        /// Source object cast in the constructor; Init queries it for the connection point, and it
        /// is kept for the object's lifetime so the lookup can be repeated after a full release.
        /// </summary>
        System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Live sink helpers across all event kinds, in subscription order; null until the first
        /// add_ and again after the last matching remove_, which is why remove_ methods check it
        /// for null.
        /// </summary>
        ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not yet connected or released after the last unsubscribe; add_ methods use
        /// that null to decide whether Init must run.
        /// </summary>
        System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Connects lazily: looks up the connection point for the notify interface and starts an
        /// empty helper list, so the two fields become non-null together.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // The interface ID is built from a fixed 16-byte array in Guid's byte order; it must
            // match the source interface the COM object exposes.
            Guid IID_IJDHNSQuoteNotify = new Guid(new byte[] { 149, 201, 48, 81, 51, 217, 153, 73, 177, 48, 9, 16, 82, 78, 102, 55 });
            // The GUID is passed by ref because the COM signature takes a pointer to it; the
            // result arrives through pCP.
            m_ConnectionPointContainer.FindConnectionPoint(ref IID_IJDHNSQuoteNotify, out pCP);
            m_ConnectionPoint = pCP;
            // A fresh list replaces any earlier one, which only happens after a release has
            // already set it to null.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Subscribes one handler: each call yields a separate COM advise with its own cookie, so
        /// adding the same handler twice registers two sinks and delivers the event twice.
        /// </summary>
        public void add_OnSymbolSunrise(IJDHNSQuoteNotify_OnSymbolSunriseEventHandler handler)
        {
            lock (this)
            {
                // First subscription, or first after all were removed, so the connection point
                // must be found again.
                if (m_ConnectionPoint == null)
                    Init();

                // The helper is the COM sink object; only the delegate field for this event kind
                // is set on it.
                IJDHNSQuoteNotify_SinkHelper helper = new IJDHNSQuoteNotify_SinkHelper();
                int dwCookie = 0;
                // Advise hands back the cookie that identifies this sink, and remove_ later needs
                // it for Unadvise.
                m_ConnectionPoint.Advise(helper, out dwCookie);
                // The cookie is stored on the helper itself so removal can find it from the
                // delegate match alone.
                helper.m_dwCookie = dwCookie;
                helper.m_OnSymbolSunriseDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one registration: scans helpers in order, and only a helper whose
        /// OnSymbolSunrise delegate equals the handler (same target and method) is affected, so
        /// duplicates need one call each.
        /// </summary>
        public void remove_OnSymbolSunrise(IJDHNSQuoteNotify_OnSymbolSunriseEventHandler handler)
        {
            lock (this)
            {
                // Nothing was ever subscribed, or everything was already removed, so there is no
                // connection to touch.
                if (m_aEventSinkHelpers == null)
                    return;

                // Count is taken before removal; it is the list size including the helper about to
                // be dropped.
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IJDHNSQuoteNotify_SinkHelper helper = (IJDHNSQuoteNotify_SinkHelper)m_aEventSinkHelpers[index];
                    // Helpers registered for other event kinds have this field null and are
                    // skipped.
                    if (helper.m_OnSymbolSunriseDelegate != null && helper.m_OnSymbolSunriseDelegate.Equals(handler))
                    {
                        // The helper leaves the list before Unadvise is called on its cookie.
                        m_aEventSinkHelpers.RemoveAt(index);
                        // Tells the COM source to stop calling this sink.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        // Worked case: with helpers [A,B], removing A sees count 2 and keeps the
                        // connection; removing B next sees count 1 and releases it.
                        if (count <= 1)
                        {
                            // Drops the runtime's reference to the connection point; the container
                            // field is left as is so Init can query it again.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        // Stops after the first match, since the indexes past it have shifted
                        // after RemoveAt.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same advise pattern as add_OnSymbolSunrise, storing the handler in the tick delegate
        /// field.
        /// </summary>
        public void add_OnSymbolTick(IJDHNSQuoteNotify_OnSymbolTickEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IJDHNSQuoteNotify_SinkHelper helper = new IJDHNSQuoteNotify_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(helper, out dwCookie);
                helper.m_dwCookie = dwCookie;
                helper.m_OnSymbolTickDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first helper whose tick delegate equals the handler, releasing the
        /// connection when it was the last helper of any kind.
        /// </summary>
        public void remove_OnSymbolTick(IJDHNSQuoteNotify_OnSymbolTickEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IJDHNSQuoteNotify_SinkHelper helper = (IJDHNSQuoteNotify_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_OnSymbolTickDelegate != null && helper.m_OnSymbolTickDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same advise pattern, storing the handler in the refresh delegate field.
        /// </summary>
        public void add_OnSymbolRefresh(IJDHNSQuoteNotify_OnSymbolRefreshEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IJDHNSQuoteNotify_SinkHelper helper = new IJDHNSQuoteNotify_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(helper, out dwCookie);
                helper.m_dwCookie = dwCookie;
                helper.m_OnSymbolRefreshDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the refresh delegate field only; the count check covers helpers of every
        /// kind.
        /// </summary>
        public void remove_OnSymbolRefresh(IJDHNSQuoteNotify_OnSymbolRefreshEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IJDHNSQuoteNotify_SinkHelper helper = (IJDHNSQuoteNotify_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_OnSymbolRefreshDelegate != null && helper.m_OnSymbolRefreshDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same advise pattern, storing the handler in the system-status delegate field.
        /// </summary>
        public void add_OnSystemStatus(IJDHNSQuoteNotify_OnSystemStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IJDHNSQuoteNotify_SinkHelper helper = new IJDHNSQuoteNotify_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(helper, out dwCookie);
                helper.m_dwCookie = dwCookie;
                helper.m_OnSystemStatusDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the system-status delegate field; the connection is released only when this
        /// was the sole remaining helper.
        /// </summary>
        public void remove_OnSystemStatus(IJDHNSQuoteNotify_OnSystemStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IJDHNSQuoteNotify_SinkHelper helper = (IJDHNSQuoteNotify_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_OnSystemStatusDelegate != null && helper.m_OnSystemStatusDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

       /// <summary>
       /// Same advise pattern, storing the handler in the tick-list delegate field.
       /// </summary>
       public void add_OnSymbolTickList(IJDHNSQuoteNotify_OnSymbolTickListEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IJDHNSQuoteNotify_SinkHelper helper = new IJDHNSQuoteNotify_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(helper, out dwCookie);
                helper.m_dwCookie = dwCookie;
                helper.m_OnSymbolTickListDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the tick-list delegate field, with the same single-removal and last-helper
        /// release rules.
        /// </summary>
        public void remove_OnSymbolTickList(IJDHNSQuoteNotify_OnSymbolTickListEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IJDHNSQuoteNotify_SinkHelper helper = (IJDHNSQuoteNotify_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_OnSymbolTickListDelegate != null && helper.m_OnSymbolTickListDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same advise pattern, storing the handler in the historical-data delegate field.
        /// </summary>
        public void add_OnSymbolHistData(IJDHNSQuoteNotify_OnSymbolHistDataEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IJDHNSQuoteNotify_SinkHelper helper = new IJDHNSQuoteNotify_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(helper, out dwCookie);
                helper.m_dwCookie = dwCookie;
                helper.m_OnSymbolHistDataDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the historical-data delegate field, with the same single-removal and
        /// last-helper release rules.
        /// </summary>
        public void remove_OnSymbolHistData(IJDHNSQuoteNotify_OnSymbolHistDataEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IJDHNSQuoteNotify_SinkHelper helper = (IJDHNSQuoteNotify_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_OnSymbolHistDataDelegate != null && helper.m_OnSymbolHistDataDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// No COM call is made here; the connection point is only looked up once a handler is first
        /// added.
        /// </summary>
        public IJDHNSQuoteNotify_EventProvider(Object container)
        {
            // The cast throws InvalidCastException right away if the object does not implement
            // IConnectionPointContainer.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        /// <summary>
        /// Runs the class's Finalize cleanup directly, then asks the runtime not to finalize this
        /// object again.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    };
}
