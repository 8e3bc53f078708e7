// Stand-in for Plugin.StoreReview: opens the store page of an app id through Device.OpenUri,
// as the Android plugin does with the market:// address.
using System;
using Xamarin.Forms;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        void OpenStoreReviewPage(string appId);
    }

    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; } = new TiendaAndroid();

        class TiendaAndroid : IStoreReview
        {
            public void OpenStoreReviewPage(string appId) => Device.OpenUri(new Uri("market://details?id=" + appId));
        }
    }
}
