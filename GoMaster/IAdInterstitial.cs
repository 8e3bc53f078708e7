namespace GoMaster
{
    /// <summary>
    /// Interfaz para mostrar anuncios en la versión gratuita
    /// </summary>
    public interface IAdInterstitial
    {
        /// <summary>
        /// Shows one interstitial ad; the free edition uses this to display its ads.
        /// </summary>
        void ShowAd();
    }
}
