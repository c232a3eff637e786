/*
 * Applies a pixel shader loaded from an application resource to an element's rendered image and
 * passes it two numeric settings. Input is bound to sampler register 0, Saturation to constant
 * register 0 and Alpha to constant register 1, with both settings defaulting to 1.0. The
 * constructor points the shared PixelShader at the resource and attaches it. It then pushes the
 * current values of all three properties so the shader starts with them. Any failure during setup
 * is logged rather than thrown.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    public class ColorChangeEffect : ShaderEffect
    {
        /// <summary>
        /// Static, so every instance shares this one PixelShader, and each constructor call assigns
        /// its UriSource again.
        /// </summary>
        private static PixelShader _shader = new PixelShader();
        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(ColorChangeEffect), 0);
        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public static readonly DependencyProperty SaturationProperty =
            DependencyProperty.Register("Saturation", typeof(double), typeof(ColorChangeEffect),
                                  new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));
        public double Saturation
        {
            get { return (double)GetValue(SaturationProperty); }
            set { SetValue(SaturationProperty, value); }
        }

        public static readonly DependencyProperty AlphaProperty =
            DependencyProperty.Register("Alpha", typeof(double), typeof(ColorChangeEffect),
                                  new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));
        public double Alpha
        {
            get { return (double)GetValue(AlphaProperty); }
            set { SetValue(AlphaProperty, value); }
        }

        public ColorChangeEffect()
        {
            try
            {
                _shader.UriSource = new Uri(@"pack://application:,,,/SimpleTap;component/Resources/cc.ps");
                this.PixelShader = _shader;
                // The register callbacks fire only when a value changes, so these explicit pushes
                // are what deliver the defaults of 1.0 to the shader.
                this.UpdateShaderValue(InputProperty);
                this.UpdateShaderValue(SaturationProperty);
                this.UpdateShaderValue(AlphaProperty);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }
    }
}
