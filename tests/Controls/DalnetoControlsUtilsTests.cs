/*
 * Tests the Unix-time converter and ImageFactory.GetImageSize, which reads a picture's pixel size
 * from a file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Dalneto.Controls.Utils;
using Dalneto.Utils.Media.Imaging;
using Xunit;

namespace GarbeLia.Tests.Controls
{
    public class DalnetoControlsUtilsTests
    {
        [Fact]
        public void UnixTimeRoundTripsThroughUtcAndTruncatesFractions()
        {
            var local = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Local).AddMilliseconds(900);
            long seconds = UnixTimeDateTimeConverter.ToUnixTime(local);

            // The expected seconds are the UTC difference from UnixEpoch cast to long, so the 900
            // ms are dropped. Converting back gives the UTC time 900 ms earlier, and a null date
            // gives 0.
            Assert.Equal((long)(local.ToUniversalTime() - UnixTimeDateTimeConverter.UnixEpoch).TotalSeconds, seconds);
            Assert.Equal(local.ToUniversalTime().AddMilliseconds(-900), seconds.FromUnixTime());
            Assert.Equal(0, UnixTimeDateTimeConverter.ToUnixTime(null));
        }

        [Fact]
        public void ImageSizeIsReadFromTheFileAndZeroWhenItIsMissing()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            try
            {
                using (var bitmap = new Bitmap(7, 3))
                {
                    bitmap.Save(path, ImageFormat.Png);
                }
                int width, height;
                ImageFactory.GetImageSize(path, out width, out height);
                Assert.Equal(7, width);
                Assert.Equal(3, height);

                // With the file gone, GetImageSize reports 0 by 0 instead of throwing. The delete
                // in the finally block then meets a missing file, which File.Delete allows.
                File.Delete(path);
                ImageFactory.GetImageSize(path, out width, out height);
                Assert.Equal(0, width);
                Assert.Equal(0, height);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
