// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): a few Java objects of the display metrics path; the density is Engine.DisplayDensity.
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject {
		// Class of the object that a static field or a getter returns.
		static readonly Dictionary<string, string> returnedClasses = new Dictionary<string, string> {
			{ "currentActivity", "android.app.Activity" },
			{ "getWindowManager", "android.view.WindowManager" },
			{ "getDefaultDisplay", "android.view.Display" },
		};
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
		}

		public T Get<T>(string fieldName) {
			object value;
			return fields.TryGetValue(fieldName, out value) ? (T)value : default(T);
		}

		public T GetStatic<T>(string fieldName) {
			return (T)Invoke(fieldName, null);
		}

		public T Call<T>(string methodName, params object[] args) {
			return (T)Invoke(methodName, args);
		}

		public void Call(string methodName, params object[] args) {
			Invoke(methodName, args);
		}

		object Invoke(string name, object[] args) {
			if (name == "getMetrics") {
				((AndroidJavaObject)args[0]).fields["density"] = Engine.DisplayDensity;
				return null;
			}
			string returned;
			if (!returnedClasses.TryGetValue(name, out returned))
				throw new System.Exception("java.lang.NoSuchMethodError: no " + name + " in " + className);
			return new AndroidJavaObject(returned);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {}
	}
}
