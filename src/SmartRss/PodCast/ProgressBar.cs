using System;
using System.Drawing;

namespace SmartRss.PodCast
{
    public class ProgressBar
    {
        private Color _backColor;
        private Color _valueColor;
        private Graphics _graphics;
        private Rectangle _bar;
        private long _maxValue;

        /// <summary>
        /// PANET CONTROL (Progressbar zeichnen)
        /// </summary>
        /// <param name="pGraphics">Graphics Object</param>
        /// <param name="pBar">Bereich (Rectangle)</param>
        /// <param name="pBackColor">Hintergrundfarbe</param>
        /// <param name="pValueColor">Farbe für gesetzten Wert</param>
        /// <param name="pMaxValue">Maximaler Wert</param>
        public ProgressBar(Graphics pGraphics, Rectangle pBar, Color pBackColor, Color pValueColor, long pMaxValue)
        {
            _graphics = pGraphics;
            _bar = pBar;
            _backColor = pBackColor;
            _valueColor = pValueColor;
            _maxValue = pMaxValue;
        }

        /// <summary>
        /// Zeichnet den Balken der ProgressBar
        /// </summary>
        /// <param name="pValue">Aktuell zu setzender Wert obergrenze von pMaxValue</param>
        public void PaintProgressBar(long pValue)
        {
            // A zero maximum would divide by zero, so nothing is drawn at all.
            if (_maxValue == 0)
                return;

            // The filled width is scaled from pValue/_maxValue, e.g. 50 of 200 on a 120-pixel bar
            // fills 30 pixels; a pValue above _maxValue runs past the bar's width.
            float _factorValue = (float)pValue / (float)_maxValue;
            int _value = (int)((float)_bar.Width * _factorValue);

            HLSColor hlsColor = new HLSColor(_backColor);
            Color darkColor = hlsColor.Darker(0.4F);
            Color lightColor = hlsColor.Lighter(0.4F);
            Color _backDark = darkColor;
            Color _backLight = lightColor;
            hlsColor = new HLSColor(_valueColor);
            Color valueDarkColor = hlsColor.Darker(0.4F);
            Color valueLightColor = hlsColor.Lighter(0.4F);
            Color _valueDark = valueDarkColor;
            Color _valueLight = valueLightColor;

            // Half the bar height; the integer division runs before Math.Ceiling, so an odd height
            // rounds down, e.g. 15 gives 7 and the lower half gets 8 rows.
            int _height = (int)Math.Ceiling((double)(_bar.Height / 2));
            int _opposite = 1;
            float Red = darkColor.R;
            // The step per row takes the channel from dark to light across the upper half; a bar
            // under 2 pixels high gives _height 0 and so an infinite step, though the loop then
            // runs no rows.
            float dR = ((float)lightColor.R - (float)darkColor.R) / (_height);
            float Green = darkColor.G;
            float dG = ((float)lightColor.G - (float)darkColor.G) / (_height);
            float Blue = darkColor.B;
            float dB = ((float)lightColor.B - (float)darkColor.B) / (_height);
            float Red1 = valueDarkColor.R;
            float dR1 = ((float)valueLightColor.R - (float)valueDarkColor.R) / (_height);
            float Green1 = valueDarkColor.G;
            float dG1 = ((float)valueLightColor.G - (float)valueDarkColor.G) / (_height);
            float Blue1 = valueDarkColor.B;
            float dB1 = ((float)valueLightColor.B - (float)valueDarkColor.B) / (_height);

            for (int Pos = _bar.Top; Pos < _height + _bar.Top; Pos += _opposite)
            {
                Brush _aP = new SolidBrush(Color.FromArgb((int)Red, (int)Green, (int)Blue));
                _graphics.FillRectangle(_aP, _bar.Left, Pos, _bar.Width, 1);

                // A channel stops moving once it reaches the light value, and a zero step leaves
                // it unchanged.
                if ((dR > 0 && Red < lightColor.R) || (dR < 0 && Red > lightColor.R))
                    Red += dR;

                if ((dG > 0 && Green < lightColor.G) || (dG < 0 && Green > lightColor.G))
                    Green += dG;

                if ((dB > 0 && Blue < lightColor.B) || (dB < 0 && Blue > lightColor.B))
                    Blue += dB;

                _aP.Dispose();

                //Value!
                _aP = new SolidBrush(Color.FromArgb((int)Red1, (int)Green1, (int)Blue1));
                // The value strip is drawn over the background row just painted, so the background
                // must be drawn first on each row.
                _graphics.FillRectangle(_aP, _bar.Left, Pos, _value, 1);

                if ((dR1 > 0 && Red1 < valueLightColor.R) || (dR1 < 0 && Red1 > valueLightColor.R))
                    Red1 += dR1;

                if ((dG1 > 0 && Green1 < valueLightColor.G) || (dG1 < 0 && Green1 > valueLightColor.G))
                    Green1 += dG1;

                if ((dB1 > 0 && Blue1 < valueLightColor.B) || (dB1 < 0 && Blue1 > valueLightColor.B))
                    Blue1 += dB1;

                _aP.Dispose();
            }

            //Dark
            darkColor = _backLight;
            lightColor = _backDark;
            valueDarkColor = _valueLight;
            valueLightColor = _valueDark;

            Red = darkColor.R;
            dR = ((float)lightColor.R - (float)darkColor.R) / (_height);
            Green = darkColor.G;
            dG = ((float)lightColor.G - (float)darkColor.G) / (_height);
            Blue = darkColor.B;
            dB = ((float)lightColor.B - (float)darkColor.B) / (_height);
            Red1 = valueDarkColor.R;
            dR1 = ((float)valueLightColor.R - (float)valueDarkColor.R) / (_height);
            Green1 = valueDarkColor.G;
            dG1 = ((float)valueLightColor.G - (float)valueDarkColor.G) / (_height);
            Blue1 = valueDarkColor.B;
            dB1 = ((float)valueLightColor.B - (float)valueDarkColor.B) / (_height);
            // The lower half starts where the upper loop stopped and runs to _bar.Bottom, taking
            // in any odd leftover row.
            int _center = _bar.Top + _height;

            for (int Pos = _center; Pos < _bar.Bottom; Pos += _opposite)
            {
                Brush _aP = new SolidBrush(Color.FromArgb((int)Red, (int)Green, (int)Blue));
                _graphics.FillRectangle(_aP, _bar.Left, Pos, _bar.Width, 1);

                if ((dR > 0 && Red < lightColor.R) || (dR < 0 && Red > lightColor.R))
                    Red += dR;

                if ((dG > 0 && Green < lightColor.G) || (dG < 0 && Green > lightColor.G))
                    Green += dG;

                if ((dB > 0 && Blue < lightColor.B) || (dB < 0 && Blue > lightColor.B))
                    Blue += dB;

                _aP.Dispose();

                //Value!
                _aP = new SolidBrush(Color.FromArgb((int)Red1, (int)Green1, (int)Blue1));
                _graphics.FillRectangle(_aP, _bar.Left, Pos, _value, 1);

                if ((dR1 > 0 && Red1 < valueLightColor.R) || (dR1 < 0 && Red1 > valueLightColor.R))
                    Red1 += dR1;

                if ((dG1 > 0 && Green1 < valueLightColor.G) || (dG1 < 0 && Green1 > valueLightColor.G))
                    Green1 += dG1;

                if ((dB1 > 0 && Blue1 < valueLightColor.B) || (dB1 < 0 && Blue1 > valueLightColor.B))
                    Blue1 += dB1;

                _aP.Dispose();
            }
        }
    }
}
