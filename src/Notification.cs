/*
 * Message objects for NotificationCenter: a base Notification carries a NotificationType and an
 * optional userInfo object. Subclasses add typed payloads: bool, float, Vector3 or bullet data.
 * Listeners receive the base type and cast it back, as LevelController does with FloatNotification
 * for damage.
 */
using System;
using UnityEngine;

public class Notification
{
	public NotificationType type;
	public object userInfo;						// Object allocated in heap
	
	public Notification(NotificationType type)
	{
		this.type = type;
	}
	
	/// <summary>
	/// The single-argument constructor leaves userInfo null.
	/// </summary>
	public Notification(NotificationType type, object userInfo)		// Ctor
	{
		this.type = type;
		this.userInfo = userInfo;
	}
	
	/*
	 * PROPERTIES
	 */
	public NotificationType Type
	{
		get{ return type; }
		// The setter lets one instance be reused with different types; LevelController switches
		// its spawn message between OnSpawnEnemy and OnSpawnMultipleEnemies.
		set{ type = value; }

	}
}

public class BoolNotification : Notification
{
	public bool varBool;
	public BoolNotification(NotificationType type, bool varBool) : base(type)
	{
		this.varBool = varBool;
	}
}

public class FloatNotification : Notification
{
	public float varFloat;
	public FloatNotification(NotificationType type, float varFloat) : base(type)
	{
		this.varFloat = varFloat;
	}
}

public class Vector3Notification : Notification
{
	public Vector3 varVector3;
	public Vector3Notification(NotificationType type, Vector3 varVector3) : base(type)
	{
		this.varVector3 = varVector3;
	}
}

public class BulletNotification : Notification
{
	public string sourceOfFire;
	public float speed;
	public float damage;
	public Vector3 firstPoint;
	public Vector3 secondPoint;
	public BulletNotification(NotificationType type, string sourceOfFire, float speed, float damage, Vector3 firstPoint, Vector3 secondPoint) : base(type)
	{
		this.sourceOfFire = sourceOfFire;
		this.speed = speed;
		this.damage = damage;
		this.firstPoint = firstPoint;
		this.secondPoint = secondPoint;
	}
}
