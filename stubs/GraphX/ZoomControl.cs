// Stand-in for GraphX, which is not served here: the zoom control around the graph area, written
// from the program's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GraphX
{
    public class ZoomControl : ContentControl
    {
        /// <summary>
        /// Scales the content, keeping its proportions, so that all of it fits the control.
        /// </summary>
        public void ZoomToFill()
        {
            var content = Content as FrameworkElement;
            if (content == null || !(content.Width > 0) || !(content.Height > 0) || ActualWidth == 0 || ActualHeight == 0)
            {
                return;
            }
            double scale = Math.Min(ActualWidth / content.Width, ActualHeight / content.Height);
            content.LayoutTransform = new ScaleTransform(scale, scale);
        }
    }
}
