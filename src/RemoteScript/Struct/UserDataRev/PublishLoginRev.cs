/*
 * Handles the login reply on the public channel. Read pulls the fields in a fixed wire order.
 * Invoke stores the two app URLs in ResourseManager when they are non-empty, then raises the login
 * event carrying the result code.
 */
using System;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Ui;

namespace selneRo.Project.Assets.Scripts.RemoteScript.Struct.UserDataRev
{
    class PublishLoginRev : AutoIReceriver<PublishLoginRev>, IReceriver
    {
        private int mResult;
        private int mAccID = 0;
        private int mType = 0;
        private int mResVersion;
        private string mResUrl;
        private string mZYZZAppUrl = string.Empty;
        private string mStorylineAppUrl = string.Empty;

        /// <summary>
        /// The read order is the wire layout: result, type and account id as ints, two string URLs,
        /// the resource version int, then the resource URL. Reordering these calls shifts every
        /// later field. Any read exception is reported through ConnectProtocoolHelper, and Read
        /// returns false.
        /// </summary>
        public bool Read(BaseStructRev mRev)
        {
            try
            {
                mResult = mRev.ReadInt();
                mType = mRev.ReadInt();
                mAccID = mRev.ReadInt();
                mZYZZAppUrl = mRev.ReadBString();
                mStorylineAppUrl = mRev.ReadBString();
                mResVersion = mRev.ReadInt();
                mResUrl = mRev.ReadBString();
                UnityEngine.Debug.Log("PublishLoginRev() " + mStorylineAppUrl + " " + mZYZZAppUrl + " " + mAccID + " " + mType + " " + mResult + " mResVersion:" + mResVersion + " mResUrl:" + mResUrl); 
            }
            catch (System.Exception e)
            {
                ConnectProtocoolHelper.ReadError(this, e);
                return false;
            }
            return true;
        }

        public void Invoke()
        {
            UnityEngine.Debug.Log("PublishLoginRev result:" + mResult + ";mZYZZAppUrl=" + mZYZZAppUrl+",mStorylineAppUrl:"+mStorylineAppUrl);
            // An empty URL leaves the value already held by ResourseManager unchanged instead of
            // clearing it.
            if (mStorylineAppUrl != string.Empty)
            {
                UnityEngine.Debug.Log("--------------UrlStoryline " + mStorylineAppUrl);
                TSingleton<ResourseManager>.Instance.UrlStoryline = mStorylineAppUrl;
            }
            if (mZYZZAppUrl != string.Empty)
            {
                UnityEngine.Debug.Log("--------------UrlZyzz " + mZYZZAppUrl);
                TSingleton<ResourseManager>.Instance.UrlZyzz = mZYZZAppUrl;
            }
            // The event fires for every result code. Listeners receive mResult and decide what it
            // means; a non-zero code is only additionally logged here.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UILogicEvent_NotifyPublicLoginSuccess, mResult);
            if (mResult != 0)
            {
                UnityEngine.Debug.Log("error:"+mResult);
            }
        }

        public bool ShouldInvoke()
        {
            return true;
        }
    }
}
