using System;
using UnityEngine;

namespace Solneno
{
	// One shared instance of T, made on first use: a MonoBehaviour is added to a new
	// GameObject named after its type, any other class is made with its parameterless
	// constructor.
	public class Singleton<T> where T : class
	{
		private static T s_instance;

		public static T instance
		{
			get
			{
				if(s_instance != null)
				{
					// a component whose object was destroyed (e.g. by a level load) compares
					// equal to null through UnityEngine.Object's operator, so make a new one
					UnityEngine.Object unityObject = s_instance as UnityEngine.Object;
					if(ReferenceEquals(unityObject, null) || unityObject != null)
						return s_instance;
				}

				if(typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
				{
					s_instance = (T)(object)new GameObject(typeof(T).Name).AddComponent(typeof(T));
				}
				else
				{
					s_instance = (T)Activator.CreateInstance(typeof(T), true);
				}
				return s_instance;
			}
		}
	}
}
