/*
 * Bridges .NET event subscriptions to a COM connection point for six quote and status events. Each
 * add_ method wraps the handler in a new IJDTCSCQuoteNotify_SinkHelper, registers that helper
 * through Advise, and keeps it in one list that all six events share. Init looks the connection
 * point up lazily on the first add. When a remove takes out the last helper in the list, the
 * connection point is released and forgotten, so a later add looks it up again. Each remove_
 * method unregisters the first helper whose slot for its event holds an equal delegate, and every
 * add and remove runs under a lock on the instance.
 */
#pragma warning disable 1591

namespace TelveTia
{

    /// <summary>
    ///IJDTCSCQuoteNotify_Event の EventProvider
    ///</summary>
    internal sealed partial class IJDTCSCQuoteNotify_EventProvider : 
        IJDTCSCQuoteNotify_Event, 
        System.IDisposable
    {

        /// <summary>
        /// Source of the connection point. The constructor sets it once, and afterwards only Init
        /// reads it.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Every sink helper currently advised, for all six events together, in the order they were
        /// added. It is null before the first add and again after the last helper is removed, and
        /// each entry carries the cookie needed to unadvise it.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Connection point for the event interface. Null means no subscription is active, and each
        /// add_ method tests exactly that to decide whether Init must run first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        ///IJDTCSCQuoteNotify_EventProvider のコンストラクター
        ///</summary>
        public IJDTCSCQuoteNotify_EventProvider(object pContainer)
        {
            // The cast throws InvalidCastException here if the object does not implement
            // IConnectionPointContainer, so a wrong argument fails at construction rather than at
            // the first subscription. No connection point is requested yet.
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(pContainer));
        }

        /// <summary>
        ///接続を初期化する
        ///</summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pLocalConnectionPoint = null;
            // Interface ID of the outgoing event interface whose connection point is wanted, built
            // from the 16 bytes in the layout the Guid(byte[]) constructor expects.
            System.Guid g = new System.Guid(new byte[] { 43, 41, 93, 188, 106, 65, 33, 70, 180, 221, 51, 116, 78, 119, 195, 14 });
            // Through COM interop a failing HRESULT from this call surfaces as an exception. In
            // that case m_ConnectionPoint keeps its null, so the next add tries the lookup again.
            m_ConnectionPointContainer.FindConnectionPoint(ref g, out pLocalConnectionPoint);
            m_ConnectionPoint = pLocalConnectionPoint;
            // The list is created together with the connection point, and the remove methods clear
            // both together, so the two are null or set as a pair.
            m_aEventSinkHelpers = new System.Collections.ArrayList();

        }

        /// <summary>
        ///OnSymbolSunriseEventHandler のデリゲート定義を追加する
        ///</summary>
        public void add_OnSymbolSunrise(IJDTCSCQuoteNotify_OnSymbolSunriseEventHandler eventHandler)
        {
            // Locking on the instance serializes all twelve add and remove methods, because they
            // share the list and the connection point. The finally block releases the lock even
            // when Init or Advise throws.
            System.Threading.Monitor.Enter(this);
            try
            {
                // --------------------------------------------------------
                // 最初の要素のために接続ポイントを取得する
                // --------------------------------------------------------
                if ((m_ConnectionPoint == null))
                {
                    // Runs only for the first subscription, or the first one after the list was
                    // emptied, so helpers for all six events are advised on the same connection
                    // point.
                    Init();
                }

                // ---------------------------------------------------------------
                // IJDTCSCQuoteNotify_SinkHelper を作成してデリゲートに追加する
                // ---------------------------------------------------------------
                IJDTCSCQuoteNotify_SinkHelper aSinkHelper = new IJDTCSCQuoteNotify_SinkHelper();
                int aCookie = 0;
                // Advise registers the helper as a sink with the COM source and returns a cookie.
                // If it throws, the helper never reaches the list, so there is nothing to
                // unregister later.
                m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
                // The cookie is stored on the helper because the matching remove must pass it to
                // Unadvise to end exactly this registration.
                aSinkHelper.m_dwCookie = aCookie;
                // Only this event's slot is filled and the helper's other five slots stay null,
                // which is how remove methods of other events pass over it.
                aSinkHelper.m_OnSymbolSunriseDelegate = eventHandler;
                // Adding the same handler twice creates two helpers and two registrations, and
                // each matching remove call takes out one of them.
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolSunriseEventHandler のデリゲート定義を削除する
        ///</summary>
        public void remove_OnSymbolSunrise(IJDTCSCQuoteNotify_OnSymbolSunriseEventHandler eventHandler)
        {
            // Same lock as the add methods, so a remove never sees the list while an add on
            // another thread is changing it.
            System.Threading.Monitor.Enter(this);
            try
            {
                // Null when nothing was ever added or the last helper is already gone, and then
                // the call does nothing.
                if ((m_aEventSinkHelpers != null))
                {
                    // The count is taken before any removal. It bounds the scan and is also the
                    // test for whether the removed helper was the last one.
                    int aCount = m_aEventSinkHelpers.Count;
                    int n = 0;
                    if ((0 < aCount))
                    {
                        while (true)
                        {
                            // Helpers of all six events sit in one list, so each entry is checked
                            // for this event's slot in turn.
                            IJDTCSCQuoteNotify_SinkHelper aSinkHelper = ((IJDTCSCQuoteNotify_SinkHelper)(m_aEventSinkHelpers[n]));
                            // Delegate equality compares target and method, so a handler created
                            // anew from the same method on the same object still matches the one
                            // stored at add time.
                            if (((aSinkHelper.m_OnSymbolSunriseDelegate != null) 
                                        && aSinkHelper.m_OnSymbolSunriseDelegate.Equals(eventHandler)))
                            {
                                // Only the first match is removed, and the loop then stops.
                                // Example: with [Tick A, Sunrise B, Sunrise B], removing Sunrise B
                                // takes index 1 and leaves [Tick A, Sunrise B].
                                m_aEventSinkHelpers.RemoveAt(n);
                                // Ends the COM-side registration that the matching Advise created,
                                // using the cookie saved at that time.
                                m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);
                                // aCount is the size before RemoveAt, so 1 means the list is now
                                // empty. With aCount 3 the connection point stays for the two
                                // remaining helpers.
                                if ((aCount <= 1))
                                {
                                    // ---------------------------------------------------------------
                                    // 管理下にあるオブジェクトの RCW の参照カウントをデクリメント
                                    // します。
                                    // ---------------------------------------------------------------
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                    // Clearing both fields returns the object to its state before
                                    // any add, so the next add runs Init and gets a new connection
                                    // point and list.
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            else
                            {
                                // No match at index n, so move on. With 2 entries and no match,
                                // indexes 0 and 1 are checked, n reaches 2, and the loop ends with
                                // the list unchanged.
                                n = (n + 1);
                                if ((n >= aCount))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Released in finally, so an exception from Unadvise or ReleaseComObject still
                // frees the lock for other callers.
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolTickEventHandler のデリゲート定義を追加する
        ///</summary>
        public void add_OnSymbolTick(IJDTCSCQuoteNotify_OnSymbolTickEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // --------------------------------------------------------
                // 最初の要素のために接続ポイントを取得する
                // --------------------------------------------------------
                if ((m_ConnectionPoint == null))
                {
                    // Tick subscriptions share the connection point that any other event's add may
                    // already have set up; Init runs only if none exists.
                    Init();
                }

                // ---------------------------------------------------------------
                // IJDTCSCQuoteNotify_SinkHelper を作成してデリゲートに追加する
                // ---------------------------------------------------------------
                IJDTCSCQuoteNotify_SinkHelper aSinkHelper = new IJDTCSCQuoteNotify_SinkHelper();
                int aCookie = 0;
                // If Advise fails, the exception leaves through the finally block and the tick
                // helper is not kept.
                m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
                aSinkHelper.m_dwCookie = aCookie;
                // The tick slot is the only one set, so remove_OnSymbolTick is the only remove
                // method that can match this helper.
                aSinkHelper.m_OnSymbolTickDelegate = eventHandler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolTickEventHandler のデリゲート定義を削除する
        ///</summary>
        public void remove_OnSymbolTick(IJDTCSCQuoteNotify_OnSymbolTickEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    int n = 0;
                    if ((0 < aCount))
                    {
                        while (true)
                        {
                            IJDTCSCQuoteNotify_SinkHelper aSinkHelper = ((IJDTCSCQuoteNotify_SinkHelper)(m_aEventSinkHelpers[n]));
                            // A Sunrise or Refresh helper holding the same method object is
                            // skipped here, because its tick slot is null.
                            if (((aSinkHelper.m_OnSymbolTickDelegate != null) 
                                        && aSinkHelper.m_OnSymbolTickDelegate.Equals(eventHandler)))
                            {
                                m_aEventSinkHelpers.RemoveAt(n);
                                m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);
                                // The connection point is released only when the removed tick
                                // helper was the only helper of any event in the list.
                                if ((aCount <= 1))
                                {
                                    // ---------------------------------------------------------------
                                    // 管理下にあるオブジェクトの RCW の参照カウントをデクリメント
                                    // します。
                                    // ---------------------------------------------------------------
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Stops after one removal, so a handler added twice needs two
                                // remove calls to be fully unsubscribed.
                                break;
                            }
                            else
                            {
                                n = (n + 1);
                                if ((n >= aCount))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolRefreshEventHandler のデリゲート定義を追加する
        ///</summary>
        public void add_OnSymbolRefresh(IJDTCSCQuoteNotify_OnSymbolRefreshEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // --------------------------------------------------------
                // 最初の要素のために接続ポイントを取得する
                // --------------------------------------------------------
                if ((m_ConnectionPoint == null))
                {
                    // Same lazy setup as the other add methods: the first add of any event
                    // triggers the lookup.
                    Init();
                }

                // ---------------------------------------------------------------
                // IJDTCSCQuoteNotify_SinkHelper を作成してデリゲートに追加する
                // ---------------------------------------------------------------
                IJDTCSCQuoteNotify_SinkHelper aSinkHelper = new IJDTCSCQuoteNotify_SinkHelper();
                int aCookie = 0;
                m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
                aSinkHelper.m_dwCookie = aCookie;
                // The cookie is already stored before the refresh delegate is attached, so the
                // helper is complete once it enters the list.
                aSinkHelper.m_OnSymbolRefreshDelegate = eventHandler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolRefreshEventHandler のデリゲート定義を削除する
        ///</summary>
        public void remove_OnSymbolRefresh(IJDTCSCQuoteNotify_OnSymbolRefreshEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    int n = 0;
                    if ((0 < aCount))
                    {
                        while (true)
                        {
                            IJDTCSCQuoteNotify_SinkHelper aSinkHelper = ((IJDTCSCQuoteNotify_SinkHelper)(m_aEventSinkHelpers[n]));
                            // Only helpers whose refresh slot equals the handler qualify; the
                            // first one in list order is chosen.
                            if (((aSinkHelper.m_OnSymbolRefreshDelegate != null) 
                                        && aSinkHelper.m_OnSymbolRefreshDelegate.Equals(eventHandler)))
                            {
                                m_aEventSinkHelpers.RemoveAt(n);
                                m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);
                                // Helpers for other events keep the connection point alive,
                                // because this count covers the whole shared list.
                                if ((aCount <= 1))
                                {
                                    // ---------------------------------------------------------------
                                    // 管理下にあるオブジェクトの RCW の参照カウントをデクリメント
                                    // します。
                                    // ---------------------------------------------------------------
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            else
                            {
                                n = (n + 1);
                                if ((n >= aCount))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSystemStatusEventHandler のデリゲート定義を追加する
        ///</summary>
        public void add_OnSystemStatus(IJDTCSCQuoteNotify_OnSystemStatusEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // --------------------------------------------------------
                // 最初の要素のために接続ポイントを取得する
                // --------------------------------------------------------
                if ((m_ConnectionPoint == null))
                {
                    // Status handlers are advised on the same connection point as the symbol
                    // events.
                    Init();
                }

                // ---------------------------------------------------------------
                // IJDTCSCQuoteNotify_SinkHelper を作成してデリゲートに追加する
                // ---------------------------------------------------------------
                IJDTCSCQuoteNotify_SinkHelper aSinkHelper = new IJDTCSCQuoteNotify_SinkHelper();
                int aCookie = 0;
                m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
                aSinkHelper.m_dwCookie = aCookie;
                // The status delegate goes into its own slot, and the helper's symbol slots remain
                // null.
                aSinkHelper.m_OnSystemStatusDelegate = eventHandler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSystemStatusEventHandler のデリゲート定義を削除する
        ///</summary>
        public void remove_OnSystemStatus(IJDTCSCQuoteNotify_OnSystemStatusEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    int n = 0;
                    if ((0 < aCount))
                    {
                        while (true)
                        {
                            IJDTCSCQuoteNotify_SinkHelper aSinkHelper = ((IJDTCSCQuoteNotify_SinkHelper)(m_aEventSinkHelpers[n]));
                            // A status helper is matched only by remove_OnSystemStatus, never by
                            // the symbol removes.
                            if (((aSinkHelper.m_OnSystemStatusDelegate != null) 
                                        && aSinkHelper.m_OnSystemStatusDelegate.Equals(eventHandler)))
                            {
                                m_aEventSinkHelpers.RemoveAt(n);
                                m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);
                                // Example: if only this status helper was subscribed, aCount is 1,
                                // so after removal the connection point is released and both
                                // fields become null.
                                if ((aCount <= 1))
                                {
                                    // ---------------------------------------------------------------
                                    // 管理下にあるオブジェクトの RCW の参照カウントをデクリメント
                                    // します。
                                    // ---------------------------------------------------------------
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            else
                            {
                                n = (n + 1);
                                if ((n >= aCount))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolTickListEventHandler のデリゲート定義を追加する
        ///</summary>
        public void add_OnSymbolTickList(IJDTCSCQuoteNotify_OnSymbolTickListEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // --------------------------------------------------------
                // 最初の要素のために接続ポイントを取得する
                // --------------------------------------------------------
                if ((m_ConnectionPoint == null))
                {
                    // The tick-list event follows the same pattern: the connection point is
                    // created on demand under the lock.
                    Init();
                }

                // ---------------------------------------------------------------
                // IJDTCSCQuoteNotify_SinkHelper を作成してデリゲートに追加する
                // ---------------------------------------------------------------
                IJDTCSCQuoteNotify_SinkHelper aSinkHelper = new IJDTCSCQuoteNotify_SinkHelper();
                int aCookie = 0;
                m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
                aSinkHelper.m_dwCookie = aCookie;
                // Fills only the tick-list slot, which is separate from the single-tick slot, so
                // the two events are added and removed independently.
                aSinkHelper.m_OnSymbolTickListDelegate = eventHandler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolTickListEventHandler のデリゲート定義を削除する
        ///</summary>
        public void remove_OnSymbolTickList(IJDTCSCQuoteNotify_OnSymbolTickListEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    int n = 0;
                    if ((0 < aCount))
                    {
                        while (true)
                        {
                            IJDTCSCQuoteNotify_SinkHelper aSinkHelper = ((IJDTCSCQuoteNotify_SinkHelper)(m_aEventSinkHelpers[n]));
                            // Handlers in the single-tick slot are not considered here, even when
                            // they equal the given delegate.
                            if (((aSinkHelper.m_OnSymbolTickListDelegate != null) 
                                        && aSinkHelper.m_OnSymbolTickListDelegate.Equals(eventHandler)))
                            {
                                m_aEventSinkHelpers.RemoveAt(n);
                                m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);
                                // Last helper in the list: the connection point is handed back
                                // before the fields are cleared.
                                if ((aCount <= 1))
                                {
                                    // ---------------------------------------------------------------
                                    // 管理下にあるオブジェクトの RCW の参照カウントをデクリメント
                                    // します。
                                    // ---------------------------------------------------------------
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            else
                            {
                                n = (n + 1);
                                if ((n >= aCount))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolHistDataEventHandler のデリゲート定義を追加する
        ///</summary>
        public void add_OnSymbolHistData(IJDTCSCQuoteNotify_OnSymbolHistDataEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // --------------------------------------------------------
                // 最初の要素のために接続ポイントを取得する
                // --------------------------------------------------------
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }

                // ---------------------------------------------------------------
                // IJDTCSCQuoteNotify_SinkHelper を作成してデリゲートに追加する
                // ---------------------------------------------------------------
                IJDTCSCQuoteNotify_SinkHelper aSinkHelper = new IJDTCSCQuoteNotify_SinkHelper();
                int aCookie = 0;
                m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
                aSinkHelper.m_dwCookie = aCookie;
                // History-data handlers get their own helper and registration, like every other
                // event in this class.
                aSinkHelper.m_OnSymbolHistDataDelegate = eventHandler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        ///OnSymbolHistDataEventHandler のデリゲート定義を削除する
        ///</summary>
        public void remove_OnSymbolHistData(IJDTCSCQuoteNotify_OnSymbolHistDataEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    int n = 0;
                    if ((0 < aCount))
                    {
                        while (true)
                        {
                            IJDTCSCQuoteNotify_SinkHelper aSinkHelper = ((IJDTCSCQuoteNotify_SinkHelper)(m_aEventSinkHelpers[n]));
                            // Scans from index 0, so the oldest matching history-data registration
                            // is the one removed.
                            if (((aSinkHelper.m_OnSymbolHistDataDelegate != null) 
                                        && aSinkHelper.m_OnSymbolHistDataDelegate.Equals(eventHandler)))
                            {
                                m_aEventSinkHelpers.RemoveAt(n);
                                m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);
                                // Other subscriptions still in the list keep the connection point
                                // in use, and only an empty list releases it.
                                if ((aCount <= 1))
                                {
                                    // ---------------------------------------------------------------
                                    // 管理下にあるオブジェクトの RCW の参照カウントをデクリメント
                                    // します。
                                    // ---------------------------------------------------------------
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);

                                    // From here on, m_ConnectionPoint being null again signals the
                                    // next add to call Init.
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            else
                            {
                                n = (n + 1);
                                if ((n >= aCount))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Runs the finalizer through reflection and then suppresses it, so cleanup happens now
        /// instead of at collection.
        /// </summary>
        public void Dispose()
        {
            // Finalize is looked up on object and invoked on this instance. Reflection calls a
            // virtual method through the instance's override, so any finalizer the type defines
            // runs here, synchronously, on the calling thread.
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // Stops the garbage collector from running the finalizer a second time after Dispose
            // has already run it.
            System.GC.SuppressFinalize(this);
        }


    }


}

#pragma warning restore 1591
