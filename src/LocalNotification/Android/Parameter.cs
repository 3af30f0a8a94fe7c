#if UNITY_ANDROID || UNITY_EDITOR
using System;
using LocalNotification.Android;
using UnityEngine;

namespace LocalNotification.Android
{
    public class Parameter
    {
        /// <summary>アプリ作成者が設定する通知DI</summary>
        public int id;
        /// <summary>通知時間</summary>
        public TimeSpan delay;
        /// <summary>通知のタイトル</summary>
        public string title;
        /// <summary>通知本文</summary>
        public string text;
        /// <summary>通知のティッカーに表示するメッセージ（省略した場合はTextが表示される）</summary>
        public string ticker;
        /// <summary>小アイコンリソース名</summary>
        public IconType smallIcon;
        /// <summary>小アイコンのカラー</summary>
        public Color smallIconColor;
        /// <summary>大アイコンリソース名（未対応）</summary>
        public string largeIcon;
        /// <summary>通知時に音を鳴らすかどうか（省略した場合は True）</summary>
        public bool sound = true;
        /// <summary>通知時にバイブを鳴らすかどうか（省略した場合は True）</summary>
        public bool vibrate = true;
        /// <summary>通知時にライトを鳴らすかどうか（省略した場合は True）</summary>
        public bool light = true;

        public Parameter(int id, TimeSpan delay, string title, string text)
        {
            this.id = id;
            this.delay = delay;
            this.title = title;
            this.text = text;

            ticker = text;
            smallIcon = IconType.Custom;
            smallIconColor = Color.gray;
            largeIcon = "app_icon";
        }
    }
}
#endif
