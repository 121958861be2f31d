// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaClass): there is no Java side,
// so each call is logged and returns nothing.
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		readonly string m_className;

		public AndroidJavaClass(string className)
		{
			m_className = className;
		}

		/// <summary>
		/// Only logs the call and its arguments, unlike Unity, which calls the Java static method.
		/// </summary>
		public void CallStatic(string methodName, params object[] args)
		{
			StringBuilder text = new StringBuilder();
			if (args != null)
			{
				for (int i = 0; i < args.Length; i++)
				{
					if (i > 0) text.Append(", ");
					text.Append(args[i]);
				}
			}
			Debug.Log("Java: " + m_className + "." + methodName + "(" + text + ")");
		}
	}
}
