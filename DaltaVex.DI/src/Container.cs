/*
 * Holds one process-wide Unity container behind the eagerly built Instance singleton and forwards
 * registration and resolution to it. Each RegisterType overload ends in one of two Unity calls,
 * picked by the singleton flag, with or without a key. Keyed and unkeyed registrations of one
 * contract are kept apart, so Resolve(key) finds only what was registered under that key. The
 * constructor also creates the AssemblyLoader but does not run it.
 */
using Unity;
using Unity.Lifetime;

namespace DaltaVex.DI
{
    public class Container
    {
        readonly IUnityContainer container;

        /// <summary>
        /// Built during type initialization; the private constructor keeps this the only Container.
        /// </summary>
        private static readonly Container instance = new Container();

        private Container()
        {
            container = new UnityContainer();
            AssemblyLoader = new AssemblyLoader();
        }

        public static Container Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Automatic assembly loader
        /// </summary>
        public AssemblyLoader AssemblyLoader
        {
            get;
            private set;
        }

        public void RegisterType<TContract, TImplementation>() where TImplementation : TContract
        {
            // Defaults to non-singleton, so each Resolve builds a new TImplementation.
            RegisterType<TContract, TImplementation>(false);
        }

        public void RegisterType<TContract, TImplementation>(string key) where TImplementation : TContract
        {
            RegisterType<TContract, TImplementation>(key, false);
        }

        public void RegisterType<TContract, TImplementation>(bool singleton) where TImplementation : TContract
        {
            if (singleton)
            {
                // ContainerControlledLifetimeManager makes the container create TImplementation
                // once and hand that same object to every later Resolve.
                container.RegisterType<TContract, TImplementation>(new ContainerControlledLifetimeManager());
            }
            else
            {
                container.RegisterType<TContract, TImplementation>();
            }

        }

        public void RegisterType<TContract, TImplementation>(string key, bool singleton) where TImplementation : TContract
        {
            if (singleton)
            {
                container.RegisterType<TContract, TImplementation>(key, new ContainerControlledLifetimeManager());
            }
            else
            {
                container.RegisterType<TContract, TImplementation>(key);
            }
        }

        public void RegisterInstance<TContract, TImplementation>(TImplementation impl) where TImplementation : TContract
        {
            // Registered under TContract, so Resolve<TContract>() returns this exact object.
            container.RegisterInstance<TContract>(impl);
        }

        public void RegisterInstance<TContract, TImplementation>(string key, TImplementation impl) where TImplementation : TContract
        {
            container.RegisterInstance<TContract>(key, impl);
        }

        public TContract Resolve<TContract>()
        {
            return container.Resolve<TContract>();
        }

        public TContract Resolve<TContract>(string key)
        {
            return container.Resolve<TContract>(key);
        }
    }
}
