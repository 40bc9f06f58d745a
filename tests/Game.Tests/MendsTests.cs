using System;
using System.Collections.Generic;
using System.IO;
using WELVAVEX;
using Xunit;

public class MendsTests
{
	[Fact]
	public void BattlePowerFromTheShippedPowerTable()
	{
		BpRef kBpRef = NJson.Decode<BpRef>(File.ReadAllText(Path.Combine(SocialServer.strRoot, "Data", "CDN", "Dev", "Server", "bpRef.1.json")));
		Character kCharacter = new Character();
		kCharacter.charGrp = 101;
		kCharacter.grade = 2;
		kCharacter.level = 10;
		kCharacter.active = new Dictionary<string, Character.Skill> { { "1", new Character.Skill { level = 3 } } };

		LDBattlePoint.Result kResult = LDBattlePoint.CalculateBP(kCharacter, kBpRef);

		// Level 10 stats and 3 of the equipment (grade 1 parts, advance 0 counted as 1) with the grade 2
		// bonus of 10 %, then ATK and DEF at 1, HP and MP at 0.1 a point.
		Assert.Equal(223, kResult.stats["ATK"]);
		Assert.Equal(2203, kResult.stats["HP"]);
		Assert.Equal(223 + 113 + 220 + 55, kResult.points.stats);
		// Skill points: (3 active slots - 1 skill + level 3) and 2 empty passive slots, 5 points each.
		Assert.Equal(611 + 25 + 10, kResult.totalBp);
	}
}
