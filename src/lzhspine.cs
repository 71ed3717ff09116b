using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Static helpers for switching Spine animations on UI SkeletonGraphic objects, also called as
/// extensions of the SkeletonGraphic; without loop an animation plays once.
/// </summary>
public static class lzhspine
{


    //ui界面的动画
    public static TrackEntry change_anim_ui(this SkeletonGraphic skeletonGraphic, SkeletonDataAsset asset, string anim, bool loop = false, begintalkoverAction action = null)
    {
        // The old skeleton is cleared before the data asset is swapped, so Initialize(true)
        // rebuilds everything from the new asset.
        skeletonGraphic.Clear();

        skeletonGraphic.skeletonDataAsset = asset;

        skeletonGraphic.startingAnimation = anim;



        skeletonGraphic.Initialize(true);
        skeletonGraphic.Skeleton.SetToSetupPose();
        skeletonGraphic.UpdateMesh();
        skeletonGraphic.Initialize(true);

        TrackEntry animation = skeletonGraphic.AnimationState.SetAnimation(0, anim, loop);
        if (action != null)
        {

            // action runs on every Complete event of this AnimationState. With loop true, it runs
            // at the end of each cycle.
            skeletonGraphic.AnimationState.Complete += delegate (Spine.TrackEntry entry)
            {
                action();

            };
        }

        return animation;
    }


    //ui界面的动画

    public static void change_anim_ui2(this SkeletonGraphic skeletonGraphic, SkeletonDataAsset asset, string anim, bool loop = false)
    {
        //设置动画

        skeletonGraphic.skeletonDataAsset = asset;

        // The skeleton is not reinitialized here, so anim must exist in the skeleton data the
        // current AnimationState already uses.
        skeletonGraphic.AnimationState.SetAnimation(0, anim, loop);

    }
}
