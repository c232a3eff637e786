using System.Drawing;
using System.IO;

namespace Evritra.SimpleTapResources
{
    /// <summary>
    /// The device tiles' and buttons' images, embedded as ImageResources.Name.png (the art is
    /// missing: blank placeholders). Each read gives a new Bitmap.
    /// </summary>
    public static class ImageResources
    {
        private static Bitmap Load( string strName )
        {
            using ( Stream stream = typeof( ImageResources ).Assembly.GetManifestResourceStream( "ImageResources." + strName + ".png" ) )
            using ( Bitmap bitmap = new Bitmap( stream ) )
            {
                return new Bitmap( bitmap );
            }
        }

        public static Bitmap Flip2_RedBlue => Load( nameof( Flip2_RedBlue ) );
        public static Bitmap Flip2_GreenBlue => Load( nameof( Flip2_GreenBlue ) );
        public static Bitmap red => Load( nameof( red ) );
        public static Bitmap green => Load( nameof( green ) );
        public static Bitmap ThinkLightflip1 => Load( nameof( ThinkLightflip1 ) );
        public static Bitmap ThinkLightflip1BK => Load( nameof( ThinkLightflip1BK ) );
        public static Bitmap ThinkLightflip3 => Load( nameof( ThinkLightflip3 ) );
        public static Bitmap ThinkLightflip3BK => Load( nameof( ThinkLightflip3BK ) );
        public static Bitmap ScreenLockflip1 => Load( nameof( ScreenLockflip1 ) );
        public static Bitmap ScreenLockflip1BK => Load( nameof( ScreenLockflip1BK ) );
        public static Bitmap ScreenLockflip3 => Load( nameof( ScreenLockflip3 ) );
        public static Bitmap ScreenLockflip3BK => Load( nameof( ScreenLockflip3BK ) );
        public static Bitmap Muteflip1 => Load( nameof( Muteflip1 ) );
        public static Bitmap Muteflip1BK => Load( nameof( Muteflip1BK ) );
        public static Bitmap Muteflip3 => Load( nameof( Muteflip3 ) );
        public static Bitmap Muteflip3BK => Load( nameof( Muteflip3BK ) );
        public static Bitmap MicMuteflip1 => Load( nameof( MicMuteflip1 ) );
        public static Bitmap MicMuteflip1BK => Load( nameof( MicMuteflip1BK ) );
        public static Bitmap MicMuteflip3 => Load( nameof( MicMuteflip3 ) );
        public static Bitmap MicMuteflip3BK => Load( nameof( MicMuteflip3BK ) );
        public static Bitmap closerollo => Load( nameof( closerollo ) );
        public static Bitmap closeclicked => Load( nameof( closeclicked ) );
        public static Bitmap closeact => Load( nameof( closeact ) );
        public static Bitmap CloseIconRound => Load( nameof( CloseIconRound ) );
        public static Bitmap PlayRollo => Load( nameof( PlayRollo ) );
        public static Bitmap PlayAct => Load( nameof( PlayAct ) );
        public static Bitmap WirelessSwitchOff_Icon2 => Load( nameof( WirelessSwitchOff_Icon2 ) );
        public static Bitmap WirelessOn => Load( nameof( WirelessOn ) );
        public static Bitmap WirelessOff => Load( nameof( WirelessOff ) );
        public static Bitmap toolbar_action_hover => Load( nameof( toolbar_action_hover ) );
        public static Bitmap toolbar_action_active => Load( nameof( toolbar_action_active ) );
        public static Bitmap WirelessBarON_new => Load( nameof( WirelessBarON_new ) );
        public static Bitmap WirelessBarOFF_new => Load( nameof( WirelessBarOFF_new ) );
    }
}
