/*
 * Passes data requests out and their completion back in. StartDataRequest raises DataRequest for
 * any listeners; once they have fetched data, FinishedRequest hands the same request type to the
 * scroll view's data request handler, and skips that when the handler is null.
 */
using System;

namespace GARRAREX.UI.Framework.Scroller
{
    public class DataRequestScrollExample : GARRAREXScrollListController
    {
        public Action<GARRAREXScrollDataRequestHandler.DataRequestType> DataRequest;

        protected override void Awake()
        {
            base.Awake();

            GARRAREXScrollDataRequestHandler dataRequest = m_ScrollViewController.DataRequestHandler;
        }

        public void StartDataRequest(GARRAREXScrollDataRequestHandler.DataRequestType requestType)
        {
            // The null-conditional call does nothing when no listener is subscribed.
            DataRequest?.Invoke(requestType);
        }

        public void FinishedRequest(GARRAREXScrollDataRequestHandler.DataRequestType requestType)
        {
            if(m_ScrollViewController.DataRequestHandler != null)
            {
                m_ScrollViewController.DataRequestHandler.OnDataRequestComplete(requestType);
            }
        }
    }
}
