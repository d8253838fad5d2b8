using Zenject;

namespace Ads
{
    /// <summary>
    /// Starts the ad system from the scene: binds the settings filled in the inspector and makes the
    /// three network managers before AdvertisementManager, whose Initialize publishes the message
    /// they wait for.
    /// </summary>
    public class AdsInstaller : MonoInstaller
    {
        public AdsSettings adsSettings;
        public UnityAdSettings unityAdSettings;
        public ToutiaoAdSettings toutiaoAdSettings;
        public MintegralAdSettings mintegralAdSettings;

        public override void InstallBindings()
        {
            Container.BindInstance(adsSettings);
            Container.BindInstance(unityAdSettings);
            Container.BindInstance(toutiaoAdSettings);
            Container.BindInstance(mintegralAdSettings);
            Container.Bind<UnityAdvertisementManager>().AsSingle().NonLazy();
            Container.Bind<ToutiaoAdvertisementManager>().AsSingle().NonLazy();
            Container.Bind<MintegralAdvertisementManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AdvertisementManager>().AsSingle().NonLazy();
        }
    }
}
