/*
 * Plays sprite-sequence animations by swapping the sprite on a SpriteRenderer or a UI Image a set
 * number of times per second. Each component gets one AnimaData, which is kept in one of two
 * dictionaries keyed by that component. Update steps every unfinished entry by Time.deltaTime, the
 * SpriteRenderer ones first and the Image ones after. PlayAnim creates an entry on the first call
 * for a component; later calls resume, restart or swap the frames of the existing entry. StopAnim
 * removes an entry, while finished entries stay in their dictionary and are skipped until PlayAnim
 * resets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimMgr : Singleton<AnimMgr>
{
    /// <summary>
    /// 动画数据，用于控制单个动画的播放
    /// </summary>
    public class AnimaData
    {
        /// <summary>
        /// Seconds per frame, kept as 1 / speed, so 30 frames per second gives about 0.0333. A
        /// speed of 0 gives an infinite interval, and the sequence then stays on the frame it has
        /// reached.
        /// </summary>
        private float animTimeInterval = 0; // 动画切换的时间间隔
        /// <summary>
        /// Time carried over since the last frame change. The interval is subtracted instead of the
        /// timer being zeroed, so leftover time counts toward the next frame.
        /// </summary>
        private float timer = 0; // 计时器
        private Sprite[] spriteArray; // 序列帧图片序列
        private int frameIndex; // 帧的索引
        private int animLength; // 序列帧长度
        private bool isCircle; // 是否循环播放
        private float pausedTime;
        /// <summary>
        /// Passed to Tools.Notify when a non-looping sequence reaches its last frame.
        /// </summary>
        private Action finishAction;

        public float AnimSpeed
        {
            get { return m_AnimSpeed; }
            private set
            {
                // Clamps zero and negative speeds to 0. It leaves animTimeInterval alone, and each
                // caller recomputes that itself.
                if (value <= 0)
                {
                    m_AnimSpeed = 0;
                    return;
                }

                m_AnimSpeed = value;
            }
        }

        public SpriteRenderer AnimRenderer { get; }

        public Image Image { get; }

        /// <summary>
        /// Both constructors overwrite this default with their animSpeed argument.
        /// </summary>
        private float m_AnimSpeed = 30f; // 播放动画的速度，采用秒为单位，默认30帧

        /// <summary>
        /// Set when a non-looping sequence shows its last frame, or by StopAnim. While it is true,
        /// UpdateAnim returns at once.
        /// </summary>
        public bool IsFinish { get; private set; } = false;

        /// <summary>
        /// Only PauseAnim sets it, and PlayAnim and Reset clear it. The timer and frame are kept,
        /// so playback resumes where it paused.
        /// </summary>
        public bool IsPause { get; private set; } = false;

        public AnimaData(SpriteRenderer animRenderer, Sprite[] spriteArray, float animSpeed, bool isCircle = false,
            Action callBack = null)
        {
            AnimRenderer = animRenderer;
            this.spriteArray = spriteArray;
            AnimSpeed = animSpeed;
            this.isCircle = isCircle;
            // For an animSpeed of 30 this gives 1 / 30, about 0.0333 seconds per frame.
            this.animTimeInterval = 1 / animSpeed;
            // The length is cached here, and only Recover refreshes it.
            this.animLength = spriteArray.Length;
            this.finishAction = callBack;
        }

        public AnimaData(Image image, Sprite[] spriteArray, float animSpeed, bool isCircle = false,
            Action callBack = null)
        {
            // Same setup as the SpriteRenderer constructor, but AnimRenderer stays null, so
            // UpdateAnim falls through to Image.
            Image = image;
            this.spriteArray = spriteArray;
            AnimSpeed = animSpeed;
            this.isCircle = isCircle;
            this.animTimeInterval = 1 / animSpeed;
            this.animLength = spriteArray.Length;
            this.finishAction = callBack;
        }

        /// <summary>
        /// 更新动画
        /// </summary>
        /// <param name="animTimer"></param>
        public void UpdateAnim(float animTimer)
        {
            // Advances at most one frame per call. At 30 fps with a deltaTime of 0.1, the timer
            // goes 0.1 → 0.0667 after one step, and the other frames catch up on later calls. The
            // sprite is reassigned on every call, even when the frame does not change.
            if (IsFinish || IsPause)
                return;
            this.timer += animTimer;
            if (this.timer > this.animTimeInterval)
            {
                this.frameIndex++;
                // Wraps to 0 after the last frame, so a 4-frame loop runs 0, 1, 2, 3, 0. A
                // non-looping sequence finishes at index 3 before it can wrap.
                this.frameIndex = this.frameIndex % animLength;
                this.timer -= this.animTimeInterval;
            }

            if (AnimRenderer!=null)
            {
                this.AnimRenderer.sprite = this.spriteArray[this.frameIndex];
            }
            else if (Image!=null)
            {
                this.Image.sprite = this.spriteArray[this.frameIndex];
            }
            
            // Finishes as soon as the last frame is shown, so that frame is not held for a full
            // interval. A one-frame non-looping sequence finishes on its first update.
            IsFinish = !isCircle && this.frameIndex == animLength - 1;
            if (IsFinish)
            {
                // With the timer cleared, a later Reset starts with no carried-over time.
                this.timer = 0;
                Tools.Notify(finishAction);
            }
        }

        /// <summary>
        /// Swaps in a new frame set and restarts from frame 0. Pause state, speed, the looping
        /// flag, the callback and the leftover timer are all kept.
        /// </summary>
        public void Recover(Sprite[] spriteArray)
        {
            this.spriteArray = spriteArray;
            this.animLength = spriteArray.Length;
            IsFinish = false;
            this.frameIndex = 0;
        }

        public void ChangeSpeed(int speed)
        {
            // A speed of 0 or below clamps to 0 and gives an infinite interval, which holds the
            // current frame. A speed of 60 gives 1 / 60, about 0.0167 seconds per frame.
            AnimSpeed = speed;
            animTimeInterval = 1 / AnimSpeed;
        }

        /// <summary>
        /// 暂停动画
        /// </summary>
        public void PauseAnim()
        {
            IsPause = true;
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        public void StopAnim()
        {
            // Marks the sequence finished without calling finishAction. The renderer keeps the
            // sprite it last showed.
            this.frameIndex = 0;
            this.IsFinish = true;
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        public void PlayAnim()
        {
            IsPause = false;
        }

        /// <summary>
        /// 播放结束后重播
        /// </summary>
        public void Reset()
        {
            // Rewinds to frame 0 and clears both flags, so UpdateAnim runs again. The timer is
            // left as it is.
            this.frameIndex = 0;
            this.IsFinish = false;
            IsPause = false;
        }
    }

    #region 参数定义

    /// <summary>
    /// One entry per SpriteRenderer. An entry lives from the first PlayAnim until StopAnim, whether
    /// or not it has finished.
    /// </summary>
    private Dictionary<SpriteRenderer, AnimaData> animDic;
    /// <summary>
    /// Reassigned on each update to walk a snapshot of animDic.
    /// </summary>
    private Dictionary<SpriteRenderer, AnimaData>.Enumerator animDicEnum;

    /// <summary>
    /// Same role as animDic, for UI Image targets.
    /// </summary>
    private Dictionary<Image, AnimaData> imgAnimDic;

    private Dictionary<Image, AnimaData>.Enumerator imgAnimDicEnum;

    #endregion

    #region MyRegion

    private void Awake()
    {
        // Both dictionaries are created here, so the public methods depend on Awake having run
        // first.
        animDic = new Dictionary<SpriteRenderer, AnimaData>();
        imgAnimDic = new Dictionary<Image, AnimaData>();
    }

    protected override void OnDestroy()
    {
        animDic.Clear();
        imgAnimDic.Clear();
        imgAnimDic = null;
        animDic = null;
        base.OnDestroy();
    }

    private void UpdateSpriteRender()
    {
        // Entries are visited in dictionary order, over a copy, so a finish callback may start or
        // stop another animation.
        animDicEnum = new Dictionary<SpriteRenderer, AnimaData>(animDic).GetEnumerator();
        while (animDicEnum.MoveNext())
        {
            AnimaData animaCtrl = animDicEnum.Current.Value;
            if (!animaCtrl.IsFinish)
            {
                animaCtrl.UpdateAnim(Time.deltaTime);
            }
        }
    }

    private void UpdateImageRender()
    {
        // Same snapshot walk as UpdateSpriteRender, for the Image entries.
        imgAnimDicEnum = new Dictionary<Image, AnimaData>(imgAnimDic).GetEnumerator();
        while (imgAnimDicEnum.MoveNext())
        {
            AnimaData animaCtrl = imgAnimDicEnum.Current.Value;
            if (!animaCtrl.IsFinish)
            {
                animaCtrl.UpdateAnim(Time.deltaTime);
            }
        }
    }

    private void Update()
    {
        // Each frame steps the SpriteRenderer entries before the Image entries, and both use the
        // same Time.deltaTime.
        UpdateSpriteRender();
        UpdateImageRender();
    }

    #endregion

    #region 接口

    /// <summary>
    /// 播放一个动画
    /// </summary>
    /// <param name="animRenderer">动画渲染组件</param>
    /// <param name="spriteArray">动画的序列帧资源</param>
    /// <param name="animSpeed">动画的播放速速度，采用多少帧/秒为单位，默认为30帧</param>
    /// <param name="isCircle">是否循环播放</param>
    /// <param name="isRecover">是否重复播放</param>
    public void PlayAnim(SpriteRenderer animRenderer, Sprite[] spriteArray, float animSpeed = 30, bool isCircle = false,
        bool isRecover = false, Action callBack = null)
    {
        // For an existing entry, the new speed, loop flag and callback are ignored. Only
        // spriteArray is used, and only when isRecover is true.
        if (animDic.ContainsKey(animRenderer))
        {
            if (isRecover)
            {
                // Recover clears IsFinish, so a recovered entry that is not paused takes the
                // still-playing branch and runs on from frame 0.
                animDic[animRenderer].Recover(spriteArray);
            }

            // Resuming from a pause keeps the current frame and does not rewind.
            if (animDic[animRenderer].IsPause)
            {
                animDic[animRenderer].PlayAnim();
            }
            else
            {
                if (!animDic[animRenderer].IsFinish) //  还在播放中
                {
                    var spriteName = animRenderer.transform.name;
                }
                else
                {
                    // Restarts a finished sequence from frame 0 with its original frames and
                    // settings.
                    animDic[animRenderer].Reset();
                }
            }

            return;
        }


        // First call for this renderer. The sprite is first set on the next Update.
        AnimaData tmpData = new AnimaData(animRenderer, spriteArray, animSpeed, isCircle, callBack);
        animDic.Add(animRenderer, tmpData);
    }

    /// <summary>
    /// 播放一个Img动画
    /// </summary>
    /// <param name="image">动画渲染组件</param>
    /// <param name="spriteArray">动画的序列帧资源</param>
    /// <param name="animSpeed">动画的播放速速度，采用多少帧/秒为单位，默认为30帧</param>
    /// <param name="isCircle">是否循环播放</param>
    /// <param name="isRecover">是否重复播放</param>
    public void PlayAnim(Image image, Sprite[] spriteArray, float animSpeed = 30, bool isCircle = false,
        bool isRecover = false, Action callBack = null)
    {
        // Mirrors the SpriteRenderer overload, and adds a yellow debug log when the image is asked
        // to play while it is still playing.
        if (imgAnimDic.ContainsKey(image))
        {
            if (isRecover)
            {
                imgAnimDic[image].Recover(spriteArray);
            }

            if (imgAnimDic[image].IsPause)
            {
                imgAnimDic[image].PlayAnim();
            }
            else
            {
                if (!imgAnimDic[image].IsFinish) //  还在播放中
                {
                    var spriteName = image.transform.name;
                    Tools.Debug(GlobalEnum.DebugColor.Yellow, "还在播放中，重复播放动画：" + spriteName);
                }
                else
                {
                    imgAnimDic[image].Reset();
                }
            }

            return;
        }


        AnimaData tmpData = new AnimaData(image, spriteArray, animSpeed, isCircle, callBack);
        imgAnimDic.Add(image, tmpData);
    }
    
    /// <summary>
    /// 修改动画播放速度
    /// </summary>
    public void ChangeSpeed(SpriteRenderer animRenderer, int speed)
    {
        // Unknown renderers are ignored without a message, unlike PauseAnim and StopAnim, which
        // log an error.
        if (animDic.ContainsKey(animRenderer))
        {
            animDic[animRenderer].ChangeSpeed(speed);
        }
    }

    /// <summary>
    /// 修改Img动画播放速度
    /// </summary>
    /// <param name="image">动画渲染组件</param>
    public void ChangeSpeed(Image image, int speed)
    {
        if (imgAnimDic.ContainsKey(image))
        {
            imgAnimDic[image].ChangeSpeed(speed);
        }
    }
    
    /// <summary>
    /// 暂停动画
    /// </summary>
    /// <param name="animRenderer">动画渲染组件</param>
    public void PauseAnim(SpriteRenderer animRenderer)
    {
        if (animDic.ContainsKey(animRenderer))
        {
            // Only sets the flag. The entry stays in animDic and keeps its frame and timer.
            animDic[animRenderer].PauseAnim();
        }
        else
        {
            Debug.LogError("animDic 不包含此key值：" + animRenderer.transform.name);
        }
    }

    /// <summary>
    /// 暂停动画
    /// </summary>
    /// <param name="image">动画渲染组件</param>
    public void PauseAnim(Image image)
    {
        if (imgAnimDic.ContainsKey(image))
        {
            imgAnimDic[image].PauseAnim();
        }
        else
        {
            Debug.LogError("animDic 不包含此key值：" + image.transform.name);
        }
    }

    /// <summary>
    /// 停止动画
    /// </summary>
    /// <param name="animRenderer">动画渲染组件</param>
    public void StopAnim(SpriteRenderer animRenderer)
    {
        if (animDic.ContainsKey(animRenderer))
        {
            // Marks the entry finished before removing it, so a snapshot already taken in the same
            // Update also skips it. The next PlayAnim then builds a fresh AnimaData with the new
            // settings.
            animDic[animRenderer].StopAnim();
            animDic.Remove(animRenderer);
        }
        else
        {
            Debug.LogError("animDic 不包含此key值：" + animRenderer.transform.name);
        }
    }

    /// <summary>
    /// 停止动画
    /// </summary>
    /// <param name="image">动画渲染组件</param>
    public void StopAnim(Image image)
    {
        if (imgAnimDic.ContainsKey(image))
        {
            // Same order as the SpriteRenderer overload: mark the entry finished, then drop it.
            imgAnimDic[image].StopAnim();
            imgAnimDic.Remove(image);
        }
        else
        {
            Debug.LogError("animDic 不包含此key值：" + image.transform.name);
        }
    }

    #endregion
}
