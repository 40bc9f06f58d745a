using System;
using Xunit;
using WELVAVEX;

public class ProtocolTests
{
	[Fact]
	public void EncodeWritesPublicFieldsOnly()
	{
		// GameRandom's properties hand out numbers as they are read and its counters are
		// protected: neither may reach the wire.
		string strJson = "{\"_int\":\"4,7\",\"_double\":\"0.5\"}";
		GameRandom kRandom = NJson.Decode<GameRandom>(strJson);

		Assert.Equal(4, kRandom.IntValue);
		Assert.Equal(strJson, NJson.Encode(kRandom));
	}

	[Fact]
	public void WebSocketFrameCarriesTheMessageAsText()
	{
		WebSocketPacket kPacket = new WebSocketPacket();
		kPacket.name = "EFChannelMsgRecv";
		kPacket.zip = 1;
		kPacket.json = "{\"result\":\"success\",\"channelType\":2,\"msgId\":12,\"nick\":\"Kim\",\"unknown\":[1,2]}";

		WebSocketPacket kRead = NJson.Decode<WebSocketPacket>(NJson.Encode(kPacket));
		EFChannelMsgRecv kMsg = NJson.Decode<EFChannelMsgRecv>(kRead.json);

		Assert.Equal("EFChannelMsgRecv", kRead.name);
		Assert.Equal(1, kRead.zip);
		Assert.Equal(2, kMsg.channelType);
		Assert.Equal(12L, kMsg.msgId);
		Assert.Equal("Kim", kMsg.nick);
		Assert.Equal(0L, kMsg.uid);
		Assert.NotNull(kMsg.delegatee);
	}

	[Fact]
	public void DecodeReadsDatesDictionariesAndKeepsDefaults()
	{
		Friend kFriend = NJson.Decode<Friend>("{\"uid\":7,\"recvDate\":\"2024-05-01T10:20:30\",\"extra\":{\"a\":1}}");
		Assert.Equal(7L, kFriend.uid);
		Assert.Equal(new DateTime(2024, 5, 1, 10, 20, 30), kFriend.recvDate);
		Assert.Null(kFriend.nick);
		Assert.NotNull(kFriend.delegatee);
		Assert.Contains("\"recvDate\":\"2024-05-01T10:20:30\"", NJson.Encode(kFriend));

		Character kCharacter = NJson.Decode<Character>("{\"charGrp\":3,\"items\":{\"2\":{\"grade\":4,\"level\":9}},\"passive\":{\"1101\":{\"level\":2}}}");
		Assert.Equal(4, kCharacter.items["2"].grade);
		Assert.Equal(2, kCharacter.passive["1101"].level);
		Assert.Empty(kCharacter.jewels);

		// An unset PlayerPrefs key reads as empty text, which callers take as "nothing stored".
		Assert.Null(NJson.Decode<IntList>(string.Empty));
	}

	[Fact]
	public void LineAndJsonFormsOfTowerAndJewelTree()
	{
		Tower kTower = new Tower("{\"dgIdx\":1001,\"clearIdx\":100103,\"stages\":{\"100103\":{\"stars\":3,\"count\":1,\"charge\":2}}}");
		Assert.Equal(1001L, kTower.dgIdx);
		Assert.Equal(2, kTower.stages[100103L].charge);

		JewelTree kTree = new JewelTree("5,2,3,1,4,2024-05-01T10:20:30");
		Assert.Equal(5, kTree.idx);
		Assert.Equal(4, kTree.count);
		Assert.Equal(new DateTime(2024, 5, 1, 10, 20, 30), kTree.date);
	}

	class Receiver
	{
		public int iCalls;
		public object kLast;

		public void ProtocolTestsPacket(object param)
		{
			iCalls++;
			kLast = param;
		}

		public void ProtocolTestsRefresh()
		{
			iCalls++;
		}
	}

	[Fact]
	public void EventListenerCallsHandlersByMethodName()
	{
		Receiver kFirst = new Receiver();
		Receiver kSecond = new Receiver();
		EventListener.RegistEvent(kFirst.ProtocolTestsPacket);
		EventListener.RegistEvent(kSecond.ProtocolTestsPacket);
		EventListener.RegistEvent(kFirst.ProtocolTestsRefresh);

		EventListener.TriggerEvent("ProtocolTestsPacket", "{\"msgId\":1}");
		EventListener.TriggerEvent("ProtocolTestsRefresh");
		EventListener.TriggerEvent("NoSuchHandler");
		Assert.Equal(2, kFirst.iCalls);
		Assert.Equal("{\"msgId\":1}", kSecond.kLast);

		EventListener.RemoveEvent(kFirst.ProtocolTestsPacket);
		EventListener.RemoveEvent(kFirst.ProtocolTestsRefresh);
		EventListener.TriggerEvent("ProtocolTestsPacket", null);
		EventListener.TriggerEvent("ProtocolTestsRefresh");
		Assert.Equal(2, kFirst.iCalls);
		Assert.Equal(2, kSecond.iCalls);
	}
}
