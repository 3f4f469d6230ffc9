// Stand-in for Unity's Java bridge on a phone with no other app installed: the package list holds only this app.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public class AndroidJavaObject {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        internal readonly List<AndroidJavaObject> items = new List<AndroidJavaObject>();

        /// <summary>
        /// The arguments are ignored and no Java object is made. Unity passes them to the Java
        /// constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Get<T>(string fieldName) {
            if (fields.TryGetValue(fieldName, out object v)) return (T)v;
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        public T Call<T>(string methodName, params object[] args) {
            return (T)Answer(methodName, args);
        }
        public void Call(string methodName, params object[] args) { Answer(methodName, args); }

        object Answer(string method, object[] args) {
            switch (className + "." + method) {
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                // The flags argument is ignored. The list always holds this app alone, with a
                // fixed version code of 1.
                case "android.content.pm.PackageManager.getInstalledPackages": {
                    var list = new AndroidJavaObject("java.util.List");
                    var self = new AndroidJavaObject("android.content.pm.PackageInfo");
                    self.fields["packageName"] = Application.identifier;
                    self.fields["versionCode"] = 1;
                    list.items.Add(self);
                    return list;
                }
                case "java.util.List.size": return items.Count;
                case "java.util.List.get": return items[Convert.ToInt32(args[0])];
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + method);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }

    public sealed class AndroidJavaException : Exception {
        public AndroidJavaException(string message) : base(message) { }
    }
}
