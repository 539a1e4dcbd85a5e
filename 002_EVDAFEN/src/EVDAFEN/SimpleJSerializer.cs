using UnityEngine;
using System;
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	/// <summary>
	/// A simple JSON serializer specifically for game state saving.
	/// You need to take into account changes in allowed types that are serialized.
	/// E.g. floats, ints and custom enums may work, no type checks.
	/// Forming recursions is not WELL tested but it should work.
	/// </summary>
	public class SimpleJSerializer
	{
		/// <summary>
		/// Serialization mode.
		/// SerializeToJSON: serializes target data as JSON data.
		/// SerializeFromJSON: serializes from JSON data to target data.
		/// </summary>
		public enum SerializationMode
		{
			SerializeToJSON=0,
			SerializeFromJSON=1
		}

		protected SerializationMode _mode;
		protected JValue _target;

		/// <summary>
		/// Creates a new serializer.
		/// </summary>
		/// <param name="pTarget">The object that contains our data.</param>
		/// <param name="pMode">Serialization mode, look at enum description.</param>
		public SimpleJSerializer(JValue pTarget,SerializationMode pMode)
		{
			if (pTarget==null)
				throw new ArgumentNullException("pTarget");
			if (!pTarget.IsObject)
				throw new ArgumentException("Target is not an object");
			_target=pTarget;
			_mode=pMode;
		}
		
		/// <summary>
		/// Current serialization mode.
		/// </summary>
		public SerializationMode Mode { get { return _mode; } }

		/// <summary>
		/// The parent script's JSON container object.
		/// </summary>
		public JValue Object { get { return _target; } }
		
		/// <summary>
		/// This can be used to created a deeper serialization for JObjects.
		/// </summary>
		/// <param name="pKey">The key of the JValue.</param>
		/// <returns>SimpleSerializer</returns>
		public SimpleJSerializer GetChildSerializer(string pKey)
		{
			// In write mode the child object replaces any existing value, so the child starts
			// empty.
			if (_mode==SerializationMode.SerializeToJSON)
			{
				// It makes no sense to serialize to a non-empty object, create a new one
				_target[pKey]=JValue.EmptyObject;
			}
			// If it's not an object, it's not compatible with the serializer, return empty
			else if (!_target[pKey].IsObject)
			{
				// The detached empty object means reads from an incompatible value see only
				// missing keys.
				return new SimpleJSerializer(JValue.EmptyObject,_mode);
			}
			
			// Else it's now an object for sure, return as target
			return new SimpleJSerializer(_target[pKey],_mode);
		}

		#region Serialization methods

		/// <summary>
		/// Serialize or deserialize a single int.
		/// </summary>
		/// <param name="pKey">Key for the value.</param>
		/// <param name="pValue">Actual value to serialize or deserialize.</param>
		public void Serialize(string pKey,ref int pValue)
		{
			if (_mode==SerializationMode.SerializeToJSON)
			{
				_target[pKey]=pValue;
			}
			else
			{
				// Reading assumes the key exists with a compatible type; the cast's behaviour on a
				// missing key is up to JValue.
				pValue=(int)_target[pKey];
			}
		}

		/// <summary>
		/// Serialize or deserialize a single string.
		/// </summary>
		/// <param name="pKey">Key for the value.</param>
		/// <param name="pValue">Actual value to serialize or deserialize.</param>
		public void Serialize(string pKey,ref string pValue)
		{
			if (_mode==SerializationMode.SerializeToJSON)
			{
				_target[pKey]=pValue;
			}
			else
			{
				pValue=(string)_target[pKey];
			}
		}

		/// <summary>
		/// Serialize or deserialize a single boolean.
		/// </summary>
		/// <param name="pKey">Key for the value.</param>
		/// <param name="pValue">Actual value to serialize or deserialize.</param>
		public void Serialize(string pKey,ref bool pValue)
		{
			if (_mode==SerializationMode.SerializeToJSON)
			{
				_target[pKey]=pValue;
			}
			else
			{
				pValue=(bool)_target[pKey];
			}
		}
		
		/// <summary>
		/// Serializer or deserialize a dictionary with a primitive type as key and values.
		/// </summary>
		/// <param name="pKey">Value key.</param>
		/// <param name="pValue">Value to serialize or deserialize.</param>
		/// <typeparam name="T">Key type.</typeparam>
		/// <typeparam name="S">Value type of dictionary.</typeparam>
		public void Serialize<T,S>(string pKey,ref Dictionary<T,S> pValue)
		{

			if (_mode==SerializationMode.SerializeToJSON)
			{
				// It makes no sense to serialize to a non-empty object, create a new one
				var jsonObject=JValue.EmptyObject;
				foreach(var kvp in pValue)
				{
					// Keys and values are stored as strings through ToString, which is why reading
					// converts them back with Convert.ChangeType.
					jsonObject.Add(kvp.Key.ToString(),kvp.Value.ToString());
				}
				_target[pKey]=jsonObject;
			}
			else
			{
				// The dictionary is always replaced; a missing or non-object value gives an empty
				// dictionary.
				pValue=new Dictionary<T, S>();
				if (_target[pKey].IsObject)
				{
					foreach(var kvp in _target[pKey].KeyValuePairs)
						pValue.Add((T)Convert.ChangeType(kvp.Key,typeof(T)),(S)Convert.ChangeType((string)kvp.Value,typeof(S)));
				}
			}
		}

		/// <summary>
		/// Serializer or deserializes a list with a primitive type as values.
		/// </summary>
		/// <param name="pKey">Value key.</param>
		/// <param name="pValue">Value to serialize or deserialize.</param>
		/// <typeparam name="T">List primitive type.</typeparam>
		public void Serialize<T>(string pKey,ref List<T> pValue)
		{
			if (_mode==SerializationMode.SerializeToJSON)
			{
				// It makes no sense to serialize to a non-empty array, create a new one
				var jsonArray=JValue.EmptyArray;
				for(int i=0;i<pValue.Count;i++)
					jsonArray.Add(new JValue(pValue[i]));
				_target[pKey]=jsonArray;
			}
			else
			{
				pValue=new List<T>();
				// A missing or non-array value gives an empty list rather than an error.
				if (_target[pKey].IsArray)
				{
					foreach(var element in _target[pKey])
						pValue.Add((T)Convert.ChangeType((string)element,typeof(T)));
				}
			}
		}
		#endregion
	}
}
