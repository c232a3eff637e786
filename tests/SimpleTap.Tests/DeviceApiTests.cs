using Evritra.Api.TouchScreen;
using Microsoft.Win32;
using Xunit;

namespace SimpleTap.Tests
{
    public class DeviceApiTests
    {
        [Fact]
        public void TouchScreenStatusFollowsTouchGate()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TouchScreenApi.LOCK_REG_KEY))
            {
                key.SetValue(TouchScreenApi.LOCK_REG_VALUE, 1, RegistryValueKind.DWord);
                Assert.True(TouchScreenApi.TouchScreenStatus);
                key.SetValue(TouchScreenApi.LOCK_REG_VALUE, 0, RegistryValueKind.DWord);
                Assert.False(TouchScreenApi.TouchScreenStatus);
            }
        }

        [Fact]
        public void BrightnessReportsNoInterfaceWhereWmiIsMissing()
        {
            var brightness = new Evritra.Api.DisplayBrightness.DisplayBrightness();
            int iLevel = 42;
            Assert.False(brightness.DoesInterfaceExist());
            Assert.False(brightness.GetBrightness(ref iLevel));
            Assert.Equal(42, iLevel);
            Assert.False(brightness.SetBrightness(50));
        }
    }
}
