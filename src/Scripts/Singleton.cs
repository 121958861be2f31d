namespace Solneno
{
	// One shared instance of T, made with its parameterless constructor on first use.
	public class Singleton<T> where T : class, new()
	{
		private static T s_instance;

		public static T instance
		{
			get
			{
				if(s_instance == null)
					s_instance = new T();
				return s_instance;
			}
		}
	}
}
