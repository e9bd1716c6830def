using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Renderscripts;
using System;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class ImageUtilities
    {
        /// <summary>
        /// A BitmapDrawable returns its own backing bitmap and not a copy; any other drawable is
        /// drawn into a new ARGB_8888 bitmap at its intrinsic size.
        /// </summary>
        public static Bitmap DrawableToBitmap(Drawable drawable)
        {
            if(drawable == null)
            {
                return null;
            }

            if (drawable is BitmapDrawable)
            {
                return ((BitmapDrawable)drawable).Bitmap;
            }

            // A drawable with no intrinsic size (-1, as with a plain color) cannot be rendered
            // into a bitmap here.
            Bitmap bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);

            Canvas canvas = new Canvas(bitmap);

            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);

            return bitmap;
        }

        /// <summary>
        /// Decode and sample down an image
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="requiredWidth"></param>
        /// <param name="requiredHeight"></param>
        /// <returns></returns>
        public static Bitmap DecodeByteArray(byte[] imageBytes, int requiredWidth, int requiredHeight)
        {
            try
            {
                // First get the dimensions of the image
                var options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true
                };

                // While InJustDecodeBounds is true, this first pass only fills OutWidth and
                // OutHeight and does not allocate any pixels.
                BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length, options);

                // Calculate an InSampleSize value that can be used to decode the source down for memory purposes
                options.InSampleSize = CalculateInSampleSize(options, requiredWidth, requiredHeight);

                // Decode bitmap with an InSampleSize set
                options.InJustDecodeBounds = false;

                return BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length, options);
            }
            catch (Exception ex)
            {
                // Any decode failure, including a null byte array, returns null instead of
                // throwing.
                return null;
            }
        }

        /// <summary>
        /// Calcules the smalled sample size possible to achieve memory efficient images
        /// </summary>
        /// <param name="options"></param>
        /// <param name="reqWidth">The required width</param>
        /// <param name="reqHeight">The required heigh</param>
        /// <returns>The smalled sample size possible (2,4,8,16 ...)</returns>
        private static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw source dimensions
            float height = options.OutHeight;
            float width = options.OutWidth;

            double inSampleSize = 1D;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                // The sample size doubles while both halved sides still exceed the target. For
                // example, 4000x3000 with a 500x500 target goes 1, 2, 4, and ends at 4 because
                // 1500/4 is 375, which is not more than 500.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }

        public static Bitmap CreateBlurredImage(int radius, Context context, int resourceId)
        {
            // A blur radius of 90 gives 3 full passes plus a remainder of 15, so 4 iterations in
            // total.
            int iterations = radius / 25; // radius must be between 0 - 25 so we split in iterations
            int remainder = radius % 25;

            if (remainder > 0)
            {
                iterations++;
            }

            // With no remainder the last pass is a full pass, so it uses radius 25.
            remainder = remainder > 0 ? remainder : 25;

            Bitmap blurreResourceImage = BitmapFactory.DecodeResource(context.Resources, resourceId);
            Bitmap outputBitmap = Bitmap.CreateBitmap(blurreResourceImage);
            RenderScript renderScript = RenderScript.Create(context);
            ScriptIntrinsicBlur theIntrinsic = ScriptIntrinsicBlur.Create(renderScript, Element.U8_4(renderScript));

            if (iterations == 1)
            {
                theIntrinsic.SetRadius(remainder);
            }
            else
            {
                theIntrinsic.SetRadius(25);
            }

            for (int i = 0; i < iterations; i++)
            {
                // Each pass reads the output of the previous pass, so the blur builds up across
                // iterations.
                Allocation tmpIn = Allocation.CreateFromBitmap(renderScript, outputBitmap, Allocation.MipmapControl.MipmapFull, AllocationUsage.Shared);
                Allocation tmpOut = Allocation.CreateTyped(renderScript, tmpIn.Type);

                theIntrinsic.SetInput(tmpIn);

                // Only the last pass of a multi-pass blur switches to the remainder radius; the
                // earlier passes use 25.
                if (i == iterations - 1)
                {
                    if (iterations != 1)
                    {
                        theIntrinsic.SetRadius(remainder);
                    }
                }

                theIntrinsic.ForEach(tmpOut);
                tmpOut.CopyTo(outputBitmap);
            }

            return outputBitmap;
        }
    }
}
