using DaltaVex.DI;
using Xunit;

namespace SimpleTap.Tests
{
    public class DependencyInjectionTests
    {
        public interface IShared { }
        public class Shared : IShared { }
        public interface IPerCall { }
        public class PerCall : IPerCall { }
        public class OtherPerCall : IPerCall { }

        [Fact]
        public void SingletonRegistrationHandsBackOneInstanceOtherwiseNewOnes()
        {
            Container.Instance.RegisterType<IShared, Shared>(true);
            Container.Instance.RegisterType<IPerCall, PerCall>();
            Assert.Same(Container.Instance.Resolve<IShared>(), Container.Instance.Resolve<IShared>());
            Assert.NotSame(Container.Instance.Resolve<IPerCall>(), Container.Instance.Resolve<IPerCall>());
        }

        [Fact]
        public void KeyedRegistrationResolvesByKey()
        {
            Container.Instance.RegisterType<IPerCall, OtherPerCall>("other");
            Assert.IsType<OtherPerCall>(Container.Instance.Resolve<IPerCall>("other"));
        }
    }
}
