using Xunit;

public class EnumTests
{
	/// <summary>
	/// Affectors set conditions by stat type; skills, buffs and damage test them by condition bit.
	/// </summary>
	[Fact]
	public void ConditionsSetByStatTypeAreTheOnesBattleChecks()
	{
		LDPawnStatInfo kStat = new LDPawnStatInfo();
		kStat.ApplyCondition(TypeConverter.TYPE.IMMORTAL);
		kStat.ApplyCondition(TypeConverter.TYPE.SILENCE);
		Assert.True(kStat.CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL));
		Assert.True(kStat.CheckCondition(CONDITION_TYPE.CONDITION_SILENCE));
		Assert.False(kStat.CheckCondition(CONDITION_TYPE.CONDITION_CONFUSION));

		kStat.RemoveCondition(TypeConverter.TYPE.IMMORTAL);
		Assert.False(kStat.CheckCondition(CONDITION_TYPE.CONDITION_IMMORTAL));
		Assert.True(kStat.CheckCondition(CONDITION_TYPE.CONDITION_SILENCE));
	}
}
