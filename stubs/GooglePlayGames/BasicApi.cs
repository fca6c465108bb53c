// Stand-in for GooglePlayGames.BasicApi (Google Play Games plug-in): the data source of saved-game requests.
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
