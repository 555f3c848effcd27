/// <summary>
/// The types a Notification is posted under.
/// </summary>
public enum NotificationType
{
	OnSpawnEnemy,
	OnSpawnMultipleEnemies,
	OnTouchedScreenAccel,
	OnTouchedScreenFire,
	OnSpeedUp,
	OnPlayerReceiveDamage,
	OnPlayerDestroyed,
	OnEnemyDestroyed,
	OnIntroDone,
	OnVideoShown,
	OnFadeOutDone,
	OnBadgeUpdate
}
