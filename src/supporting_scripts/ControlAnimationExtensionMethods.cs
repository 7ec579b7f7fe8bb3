/*
 * Extension methods on UIElement that start WPF animations of opacity, scale, position, rotation
 * and line endpoints as soon as they are called. Opacity and line animations run through a new
 * Storyboard aimed at the control. Transform animations replace the control's RenderTransform with
 * a new TransformGroup and call BeginAnimation on its children directly, so each call discards
 * whatever transform the control had. The slide methods cast the target to Grid and
 * AnimationTraceLine casts it to Line, so the target must be of that type or the cast yields null
 * and the member access throws. AnimationMaximize reuses AnimationFadeIn for its opacity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ZaltaLix
{
    //This script is designed to provide a variety of both prepared and generalizable animations for any UI control.
    public static class ControlAnimationExtensionMethods
    {
        // Fade in
        public static void AnimationFadeIn(this UIElement targetControl, double pDuration = 0.2, double pStartTime = 0)
        {
            // With only a To value, the animation starts from the control's current opacity, so a
            // control at 0.4 fades from 0.4 to 1 rather than jumping to 0 first. With the default
            // HoldEnd fill, opacity stays at 1 afterwards, and the animated value overrides any
            // Opacity set locally later.
            DoubleAnimation fadeIn = new DoubleAnimation(1, new Duration(TimeSpan.FromSeconds(pDuration)));
            Storyboard.SetTarget(fadeIn, targetControl);
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));

            var storyboard = new Storyboard();
            // BeginTime delays the start relative to Begin, so pStartTime 0.5 with the default
            // duration makes the fade run from 0.5 s to 0.7 s.
            fadeIn.BeginTime = TimeSpan.FromSeconds(pStartTime);
            storyboard.Children.Add(fadeIn);
            storyboard.Begin();
        }

        // Fade in to 70% opacity
        public static void AnimationFadeInPartial(this UIElement targetControl, double pDuration)
        {
            // Stops at 0.7 and starts at once, because there is no start-time parameter; pDuration
            // has no default and must be given.
            DoubleAnimation fadeIn = new DoubleAnimation(0.7, new Duration(TimeSpan.FromSeconds(pDuration)));
            Storyboard.SetTarget(fadeIn, targetControl);
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));

            var storyboard = new Storyboard();
            storyboard.Children.Add(fadeIn);
            storyboard.Begin();
        }

        // Fade out
        public static void AnimationFadeOut(this UIElement targetControl, double pDuration = 0.2, double pStartTime = 0)
        {
            // Fades from the current opacity to 0. The element keeps its layout space and is still
            // hit-testable at opacity 0, because only Opacity changes.
            DoubleAnimation fadeOut = new DoubleAnimation(0, new Duration(TimeSpan.FromSeconds(pDuration)));
            Storyboard.SetTarget(fadeOut, targetControl);
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath(UIElement.OpacityProperty));

            var storyboard = new Storyboard();
            fadeOut.BeginTime = TimeSpan.FromSeconds(pStartTime);
            storyboard.Children.Add(fadeOut);
            storyboard.Begin();
        }

        // Maximize size
        public static void AnimationMaximize(this UIElement targetControl, double originX, double originY)
        {
            // Animate opacity
            targetControl.AnimationFadeIn(0.2, 0);

            // Animate size
            // Add transform group
            TransformGroup transformGroup = new TransformGroup();
            // Scale starts at 0 and is centred on half of RenderSize, so the control grows from
            // its middle; a 200×100 control is centred at (100, 50). RenderSize is read at call
            // time and is 0×0 before the first layout, which puts the centre at the top-left
            // corner.
            transformGroup.Children.Add(new ScaleTransform(0, 0, targetControl.RenderSize.Width / 2, targetControl.RenderSize.Height / 2));
            // The translate is added second, so it applies after the scale and its offset is not
            // shrunk by it.
            transformGroup.Children.Add(new TranslateTransform(0, 0));
            targetControl.RenderTransform = transformGroup;

            DoubleAnimation scaleXAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.2)));
            DoubleAnimation scaleYAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.2)));
            // Index 0 is the scale and index 1 is the translate, as set by the order of the
            // Children.Add calls above; reordering those calls breaks these casts.
            ScaleTransform scaleTransform = ((targetControl.RenderTransform as TransformGroup).Children[0] as ScaleTransform);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleXAnimation);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleYAnimation);

            // Animate position
            DoubleAnimation translateXAnimation = new DoubleAnimation(originX, 0, new Duration(TimeSpan.FromSeconds(0.2)));
            // originX and originY are offsets from the control's laid-out position. With originX
            // −150 and originY 40, it starts 150 px left and 40 px down and slides to its place in
            // 0.2 s while growing, in step with the 0.2 s fade.
            DoubleAnimation translateYAnimation = new DoubleAnimation(originY, 0, new Duration(TimeSpan.FromSeconds(0.2)));
            TranslateTransform translateTransform = ((targetControl.RenderTransform as TransformGroup).Children[1] as TranslateTransform);
            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXAnimation);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, translateYAnimation);
        }

        // Exit to right
        public static void AnimationExitRight(this UIElement targetControl)
        {
            // Add transform group
            TransformGroup transformGroup = new TransformGroup();
            // One TranslateTransform at index 0, read back below.
            transformGroup.Children.Add(new TranslateTransform());
            targetControl.RenderTransform = transformGroup;

            // Animate transformation
            DoubleAnimation translateXAnimation = new DoubleAnimation(0, (targetControl as Grid).ActualWidth + 40, new Duration(TimeSpan.FromSeconds(0.3)));
            // The distance is ActualWidth + 40, so the control moves fully past its own width plus
            // a 40 px margin; a 300 px grid ends at X = 340 after 0.3 s and is held there.
            TranslateTransform translateTransform = ((targetControl.RenderTransform as TransformGroup).Children[0] as TranslateTransform);
            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXAnimation);
        }

        // Enter from left 
        public static void AnimationEnterLeft(this UIElement targetControl)
        {
            // Add transform group
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new TranslateTransform());
            targetControl.RenderTransform = transformGroup;

            // Animate transformation
            DoubleAnimation translateXAnimation = new DoubleAnimation(-(targetControl as Grid).ActualWidth - 40, 0, new Duration(TimeSpan.FromSeconds(0.3)));
            // Mirror of AnimationExitLeft: a 300 px grid starts at −340 and arrives at 0.
            TranslateTransform translateTransform = ((targetControl.RenderTransform as TransformGroup).Children[0] as TranslateTransform);
            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXAnimation);
        }

        // Exit to left
        public static void AnimationExitLeft(this UIElement targetControl)
        {
            // Add transform group
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new TranslateTransform());
            targetControl.RenderTransform = transformGroup;

            // Animate transformation
            DoubleAnimation translateXAnimation = new DoubleAnimation(0, -(targetControl as Grid).ActualWidth - 40, new Duration(TimeSpan.FromSeconds(0.3)));
            // Ends at −(ActualWidth + 40), for example −340 for a 300 px grid, and holds there.
            TranslateTransform translateTransform = ((targetControl.RenderTransform as TransformGroup).Children[0] as TranslateTransform);
            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXAnimation);
        }

        // Enter from right
        public static void AnimationEnterRight(this UIElement targetControl)
        {
            // Add transform group
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new TranslateTransform());
            targetControl.RenderTransform = transformGroup;

            // Animate the transformation
            DoubleAnimation translateXAnimation = new DoubleAnimation((targetControl as Grid).ActualWidth + 40, 0, new Duration(TimeSpan.FromSeconds(0.3)));
            // Starts at ActualWidth + 40 to the right and arrives at 0, mirroring
            // AnimationExitRight.
            TranslateTransform translateTransform = ((targetControl.RenderTransform as TransformGroup).Children[0] as TranslateTransform);
            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXAnimation);
        }

        // Pull in with rotation - Evidence tracking
        public static void AnimationEvidencePullIn(this UIElement targetControl, float rotateValue)
        {
            // Fade In
            var storyboard = new Storyboard();
            // Unlike AnimationFadeIn, this fade gives an explicit From of 0, so the control always
            // starts invisible; it takes 0.4 s, matching the scale and rotation.
            DoubleAnimation fadeIn = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.4)));
            Storyboard.SetTarget(fadeIn, targetControl);
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));
            storyboard.Children.Add(fadeIn);
            storyboard.Begin();


            //Rotate
            TransformGroup transformGroup = new TransformGroup();
            // Neither transform is given a centre, so both scale and rotate about the control's
            // top-left corner.
            transformGroup.Children.Add(new ScaleTransform(1, 1));
            transformGroup.Children.Add(new RotateTransform(rotateValue));
            targetControl.RenderTransform = transformGroup;

            // Shrinks from 1.2 to 1, so the control settles in from slightly larger than its
            // normal size.
            DoubleAnimation scaleXAnimation = new DoubleAnimation(1.2, 1, new Duration(TimeSpan.FromSeconds(0.4)));
            DoubleAnimation scaleYAnimation = new DoubleAnimation(1.2, 1, new Duration(TimeSpan.FromSeconds(0.4)));
            ScaleTransform scaleTransform = ((targetControl.RenderTransform as TransformGroup).Children[0] as ScaleTransform);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleXAnimation);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleYAnimation);

            // The angle animates from 0 to rotateValue, overriding the angle passed to the
            // constructor; rotateValue 8 ends 8 degrees clockwise, and the angle is held there.
            DoubleAnimation rotationAnimation = new DoubleAnimation(0, rotateValue, new Duration(TimeSpan.FromSeconds(0.4)));
            RotateTransform rotateTransform = ((targetControl.RenderTransform as TransformGroup).Children[1] as RotateTransform);
            rotateTransform.BeginAnimation(RotateTransform.AngleProperty, rotationAnimation);
        }

        // Animation for interrogation log
        public static void AnimationTraceLine(this UIElement targetControl)
        {
            var storyboard = new Storyboard();
            // X2 animates from X1 to its current X2, and the Y animation does the same below, so
            // the line grows from its start point to its end point. The endpoints are read once,
            // when the method is called.
            DoubleAnimation x2Animation = new DoubleAnimation((targetControl as Line).X1, (targetControl as Line).X2, new Duration(TimeSpan.FromSeconds(0.6)));
            Storyboard.SetTarget(x2Animation, targetControl);
            // The parenthesised path names Line's X2 dependency property as the target.
            Storyboard.SetTargetProperty(x2Animation, new PropertyPath("(Line.X2)"));
            storyboard.Children.Add(x2Animation);

            DoubleAnimation y2Animation = new DoubleAnimation((targetControl as Line).Y1, (targetControl as Line).Y2, new Duration(TimeSpan.FromSeconds(0.6)));
            Storyboard.SetTarget(y2Animation, targetControl);
            Storyboard.SetTargetProperty(y2Animation, new PropertyPath("(Line.Y2)"));
            storyboard.Children.Add(y2Animation);

            // Both endpoint animations share one storyboard, so they start together and take 0.6 s
            // each.
            storyboard.Begin();
        }

        // Maximize with fading (0.2 sec fade in, 0.2 sec fade out after a 2 sec delay) - Argumentation tracking
        public static void AnimationMaximizeFade(this UIElement targetControl, double originX, double originY)
        {
            // Animate opacity
            var storyboardFade = new Storyboard();

            // Fade in
            DoubleAnimation animationFIn = new DoubleAnimation(1, new Duration(TimeSpan.FromSeconds(0.2)));
            Storyboard.SetTarget(animationFIn, targetControl);
            Storyboard.SetTargetProperty(animationFIn, new PropertyPath(UIElement.OpacityProperty));
            // Fade-in runs from 0 to 0.2 s and the fade-out is scheduled for 2.0 to 2.2 s; both
            // target Opacity in the same storyboard.
            animationFIn.BeginTime = TimeSpan.FromSeconds(0);
            //Fade out
            DoubleAnimation animationFOut = new DoubleAnimation(0, new Duration(TimeSpan.FromSeconds(0.2)));
            Storyboard.SetTarget(animationFOut, targetControl);
            Storyboard.SetTargetProperty(animationFOut, new PropertyPath(UIElement.OpacityProperty));
            // A BeginTime of 2 s gives the fade-out its delay after Begin.
            animationFOut.BeginTime = TimeSpan.FromSeconds(2);

            storyboardFade.Children.Add(animationFIn);
            storyboardFade.Children.Add(animationFOut);
            storyboardFade.Begin();

            // Animate size
            // Add transform group
            TransformGroup transformGroup = new TransformGroup();
            // The scale and slide take 0.3 s, while the fade-in takes 0.2 s, so the control is
            // fully opaque before it reaches full size.
            transformGroup.Children.Add(new ScaleTransform(0, 0, targetControl.RenderSize.Width / 2, targetControl.RenderSize.Height / 2));
            transformGroup.Children.Add(new TranslateTransform(0, 0));
            targetControl.RenderTransform = transformGroup;

            DoubleAnimation scaleXAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.3)));
            DoubleAnimation scaleYAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.3)));
            ScaleTransform scaleTransform = ((targetControl.RenderTransform as TransformGroup).Children[0] as ScaleTransform);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleXAnimation);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleYAnimation);

            // Animate position
            DoubleAnimation translateXAnimation = new DoubleAnimation(originX, 0, new Duration(TimeSpan.FromSeconds(0.3)));
            // Same origin offsets as AnimationMaximize: the control starts at (originX, originY)
            // from its layout position and returns to 0.
            DoubleAnimation translateYAnimation = new DoubleAnimation(originY, 0, new Duration(TimeSpan.FromSeconds(0.3)));
            TranslateTransform translateTransform = ((targetControl.RenderTransform as TransformGroup).Children[1] as TranslateTransform);
            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXAnimation);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, translateYAnimation);
        }

}
}
