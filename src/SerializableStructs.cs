/*
 * Plain serializable copies of Unity vectors, rotations, transforms and colors, plus the
 * PackagedComponent base that saved component states derive from. Each struct copies the Unity
 * value into float fields through a constructor or package, and rebuilds it through unpackage.
 * SaveDataBinder lists these structs by name, while any PackagedComponent subclass passes its
 * check by inheritance.
 */
using System;
using UnityEngine;

[Serializable]
public class PackagedComponent {
	//_________________________________________________ intentionally private writing, so that all
	//_________________________________________________ childe structs have specific copy operators
	private PackagedComponent() {}
	/// <summary>
	/// The SaveableComponent argument is not stored.
	/// </summary>
	public PackagedComponent(SaveableComponent c) {}
}

[Serializable]
public struct SerializableVector3 {
	public float x;
	public float y;
	public float z;

	public SerializableVector3(Vector3 v) {
		x = v.x;
		y = v.y;
		z = v.z;
	}
	/// <summary>
	/// A 2D vector is stored with z set to 0.
	/// </summary>
	public SerializableVector3(Vector2 v) {
		x = v.x;
		y = v.y;
		z = 0;
	}
	public void package(Vector3 v) {
		x = v.x;
		y = v.y;
		z = v.z;
	}
	public void package(Vector2 v) {
		x = v.x;
		y = v.y;
		z = 0;
	}
	public Vector3 unpackage() {
		return new Vector3(x, y, z);
	}
}

[Serializable]
public struct SerializableQuaternion {
	public float x;
	public float y;
	public float z;
	public float w;

	public SerializableQuaternion(Quaternion q) {
		x = q.x;
		y = q.y;
		z = q.z;
		w = q.w;
	}
	public void package(Quaternion q) {
		x = q.x;
		y = q.y;
		z = q.z;
		w = q.w;
	}
	public Quaternion unpackage() {
		return new Quaternion(x, y, z, w);
	}
}

[Serializable]
public struct SerializableTransform {
	public SerializableVector3 p;
	public SerializableQuaternion r;
	public SerializableVector3 s;

	public SerializableTransform(Transform t) {
		// Position and rotation are in world space but scale is local, so under a different parent
		// the world placement is kept while the scale becomes relative to that parent.
		this.p = new SerializableVector3(t.position);
		this.r = new SerializableQuaternion(t.rotation);
		this.s = new SerializableVector3(t.localScale);
	}
	
	public void package(Transform t) {
		this.p = new SerializableVector3(t.position);
		this.r = new SerializableQuaternion(t.rotation);
		this.s = new SerializableVector3(t.localScale);
	}
	
	/// <summary>
	/// Writes into the given Transform and returns that same instance.
	/// </summary>
	public Transform unpackage(Transform t) {
		t.position = p.unpackage();
		t.rotation = r.unpackage();
		t.localScale = s.unpackage();
		return t;
	}
}

/// <summary>
/// A new struct used in save data must also be added to SaveDataBinder's type list, or loading
/// throws.
/// </summary>
[Serializable]
public struct SerializableColor {
	public float r;
	public float g;
	public float b;
	public float a;
	
	public SerializableColor(Color c) {
		this.r = c.r;
		this.g = c.g;
		this.b = c.b;
		this.a = c.a;
	}
	
	public void package(Color c) {
		this.r = c.r;
		this.g = c.g;
		this.b = c.b;
		this.a = c.a;
	}
	
	public Color unpackage() {
		return new Color(r, g, b, a);
	}
}
