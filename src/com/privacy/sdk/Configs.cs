/*
 * Static holders for the ad and analytics configs, which are assigned elsewhere. Each coroutine
 * checks once per frame until its field is non-null, then runs the callback once. If the field is
 * never set, the callback never runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataStatistics;

namespace com.privacy.sdk
{
    public class Configs
    {
        public static AdConfig adConfig;
        public static StatisticsEvent eventConfig;

        public static IEnumerator AdConfigInit(Action callBack)
        {
            yield return new WaitUntil(() => null != adConfig);
            if (null != callBack)
            {
                callBack();
            }
        }

        public static IEnumerator EventConfigInit(Action callBack)
        {
            Debug.Log("EventConfigInit");
            yield return new WaitUntil(()=>null != eventConfig);
            if(null != callBack)
            {
                callBack();
            }
            Debug.Log("EventConfigInit end");
        }

    }

}
