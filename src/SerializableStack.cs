/*
 * Stack with Unity's serialization callbacks implemented as empty methods, so those hooks run but
 * convert nothing to or from a serialized form.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SerializableStack<T> : Stack<T>, ISerializationCallbackReceiver
{

	#region ISerializationCallbackReceiver implementation

	void ISerializationCallbackReceiver.OnBeforeSerialize()
	{}

	void ISerializationCallbackReceiver.OnAfterDeserialize()
	{}

	#endregion
}
