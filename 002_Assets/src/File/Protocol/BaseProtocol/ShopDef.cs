/*
 * Defines the shop messages that pass between client and servers, and the product record they
 * carry. Each class converts between its fields and either a binary buffer or a comma-separated
 * text form. DB_SHOP_ITEM_DATA is one product. A2M_RefreshShop and M2C_GetShopProduct each carry
 * seven product arrays, and C2M_GetShopProduct sends a single type byte. Every class writes base
 * members first and its own fields after, and reads them back in that same order, so PackMembers
 * with UnpackMembers, and DefaultToString with DefaultParse, must always be changed as pairs.
 */
using System;
using System.Net.Sockets;
using System.Timers;
using Ionic.Zlib;
using UnityEngine;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	// <summary>
	//商城商品数据;
	// </summary>
	public class DB_SHOP_ITEM_DATA :ProtocolBase
	{
		/// <summary>
		/// TYPE and Currency give values 1 to 6 the same names. Only 7 differs between them:
		/// special goods here, wish points in Currency.
		/// </summary>
		public enum TYPE : byte
		{
			POINTS = 1, // 点券;
			CHARMS = 2, // 钻石;
			PVPPOINTS = 3, // 诡境积分;
			RANDOMSHOP = 4, // 随机商店;
			MONEYS = 5, // 游戏币;
			PVEPOINTS = 6, // 楼层点数;
			SPECIAL = 7, // 特殊商品;
		}
		/// <summary>
		/// Effect codes 1 to 6, each fitting in one byte like the other enums in this class.
		/// </summary>
		public enum EffectType : byte
		{
			GIVE_ITEM = 1, // 赠送物品;
			HERO_BOX = 2, // 英雄卡箱子;
			ITEM_BOX = 3, // 物品箱子;
			SPECIAL = 4, // 特殊效果;
			HERO_SLOT_ADD = 5, // 卡包栏位;
			ITEM_SLOT_ADD = 6, // 道具栏位;
		}
		/// <summary>
		/// The record's cShopProductCurrency field is a plain byte rather than this enum, so values
		/// outside 1 to 7 are not rejected when packing or unpacking.
		/// </summary>
		public enum Currency : byte
		{
			POINTS = 1, // 点券;
			CHARMS = 2, // 钻石;
			PVPPOINTS = 3, // 诡境积分;
			RANDOMSHOP = 4, // 随机商店;
			MONEYS = 5, // 游戏币;
			PVEPOINTS = 6, // 楼层点数;
			BLESSINGPOINT = 7, // 祈愿点;
		}
		/// <summary>
		/// Two limit modes: 1 is daily, 2 is a fixed total.
		/// </summary>
		public enum LimitType : byte
		{
			ID_DIARY = 1, // 每日;
			ID_FOREVER = 2, // 限量;
		}

		public uint uShopProductID; // 商品ID;
		public string pShopProductName; // 商品名字;
		public uint uShopProductLimit; // 限制购买时间;
		/// <summary>
		/// A raw byte, not typed as LimitType, so any value from 0 to 255 survives a pack and
		/// unpack round trip unchanged.
		/// </summary>
		public byte cShopProductLimitType; // 限制类型;
		public byte cShopProductType; // 商品类型;
		public uint uShopItemID; // 商品特殊ID;
		/// <summary>
		/// Both times are signed 64-bit values written with Pack_int64. In the text form they
		/// appear as hex, so 1000 becomes "3e8" and -1 becomes "ffffffffffffffff".
		/// </summary>
		public long lShopProductAddedTime; // 商品上架时间;
		public long lShopProductRemovedTime; // 商品下架时间;
		public byte cShopProductCurrency; // 消耗货币类型;
		public uint uShopProductPrice; // 商品价格;
		public string pShopProductContent; // 商品描述;
		/// <summary>
		/// Sets ID so DefaultPack can write it. Every class in this file sets its own ProtocolID
		/// member in the same way.
		/// </summary>
		public DB_SHOP_ITEM_DATA()
		{
			ID = ProtocolID.DB_SHOP_ITEM_DATA;
		}

		#region Pack/Unpack
		/// <summary>
		/// Builds Data from scratch: a fresh packer, the ID first when packID is true, then the
		/// members. A buffer packed with packID true must be read with unpackID true, or the ID
		/// bytes are taken as the start of the member data.
		/// </summary>
		public override void DefaultPack(bool packID) 
		{
			var PackTokenSrc = new BinaryPacker();
			if(packID)
			{
				PackTokenSrc.PackU32((uint)ID);
			}
			PackMembers(ref PackTokenSrc);
			Data = PackTokenSrc.GetBuffer();
		}

		/// <summary>
		/// Writes the base members, then the eleven fields in a fixed order that UnpackMembers
		/// mirrors one for one. Adding, removing or reordering a field here without the same change
		/// there shifts every later field on the reading side.
		/// </summary>
		public override void PackMembers (ref BinaryPacker packer) 
		{
			base.PackMembers (ref packer);
			packer.Pack_uint32(uShopProductID);
			packer.Pack_string(pShopProductName);
			packer.Pack_uint32(uShopProductLimit);
			packer.Pack_byte(cShopProductLimitType);
			packer.Pack_byte(cShopProductType);
			packer.Pack_uint32(uShopItemID);
			packer.Pack_int64(lShopProductAddedTime);
			packer.Pack_int64(lShopProductRemovedTime);
			packer.Pack_byte(cShopProductCurrency);
			packer.Pack_uint32(uShopProductPrice);
			packer.Pack_string(pShopProductContent);
		}
		
		/// <summary>
		/// Reads from a new unpacker over the given bytes and records the unpacker's position after
		/// the last member in UnpackedIndex.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) 
		{
			var UnpackTokenSrc = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
				ID = (ProtocolID)UnpackTokenSrc.GetU32();
			}
			UnpackMembers(ref UnpackTokenSrc);
			UnpackedIndex = UnpackTokenSrc.Index;
		}
		
		/// <summary>
		/// Reads the fields in exactly the PackMembers order: names and descriptions as strings,
		/// times as 64-bit values, and type, limit and currency codes as single bytes.
		/// </summary>
		public override void UnpackMembers(ref  BinaryUnpacker Unpacker) 
		{
			base.UnpackMembers(ref Unpacker);
			uShopProductID = Unpacker.Get_uint32();
			pShopProductName = Unpacker.Get_string();
			uShopProductLimit = Unpacker.Get_uint32();
			cShopProductLimitType = Unpacker.Get_byte();
			cShopProductType = Unpacker.Get_byte();
			uShopItemID = Unpacker.Get_uint32();
			lShopProductAddedTime = Unpacker.Get_int64();
			lShopProductRemovedTime = Unpacker.Get_int64();
			cShopProductCurrency = Unpacker.Get_byte();
			uShopProductPrice = Unpacker.Get_uint32();
			pShopProductContent = Unpacker.Get_string();
		}
		#endregion Pack/Unpack

		#region ToString/Parse
		/// <summary>
		/// Builds the text form. It starts with the base text wrapped in braces plus a comma, or
		/// "{}," when the base gives nothing, then adds each field followed by a comma. Numbers are
		/// lowercase hex with no prefix, so an ID of 255 and a price of 1000 appear as "ff," and
		/// "3e8,". Strings are copied as they are.
		/// </summary>
		public override string DefaultToString() 
		{
			string Value = base.DefaultToString();
			if (Value != string.Empty)
			{
				Value = "{" + Value + "},";
			}
			else
			{
				Value = "{},";
			}
			Value += uShopProductID.ToString("x") + ",";
			Value += pShopProductName + ",";
			Value += uShopProductLimit.ToString("x") + ",";
			Value += cShopProductLimitType.ToString("x") + ",";
			Value += cShopProductType.ToString("x") + ",";
			Value += uShopItemID.ToString("x") + ",";
			Value += lShopProductAddedTime.ToString("x") + ",";
			Value += lShopProductRemovedTime.ToString("x") + ",";
			Value += cShopProductCurrency.ToString("x") + ",";
			Value += uShopProductPrice.ToString("x") + ",";
			Value += pShopProductContent + ",";
			return Value;
		}

		/// <summary>
		/// Reverses DefaultToString, consuming p from the front. Empty text succeeds and leaves
		/// every field unchanged. Without a leading brace the base part is not read at all. The
		/// fields follow in DefaultToString order, and the first parser that fails stops with
		/// false, leaving earlier fields already set.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (p == string.Empty) return true;
			if (p[0] == '{')
			{
				p = p.Substring(1);
				if (!base.DefaultParse(ref p)) return false;
				
				// If the base parser leaves "},ff,..." in p, the marker is found at 0 and p
				// becomes "ff,...", ready for the product ID. If no "}," remains, p stays as the
				// base parser left it.
				int ArrayIndex = p.IndexOf("},");
				if (ArrayIndex >= 0) {
                    p = p.Substring(ArrayIndex+2);
                }
			}
			if (!ParseUInt(ref p, ref uShopProductID)) return false;
			if (!ParseString(ref p, ref pShopProductName)) return false;
			if (!ParseUInt(ref p, ref uShopProductLimit)) return false;
			if (!ParseByte(ref p, ref cShopProductLimitType)) return false;
			if (!ParseByte(ref p, ref cShopProductType)) return false;
			if (!ParseUInt(ref p, ref uShopItemID)) return false;
			if (!ParseLong(ref p, ref lShopProductAddedTime)) return false;
			if (!ParseLong(ref p, ref lShopProductRemovedTime)) return false;
			if (!ParseByte(ref p, ref cShopProductCurrency)) return false;
			if (!ParseUInt(ref p, ref uShopProductPrice)) return false;
			if (!ParseString(ref p, ref pShopProductContent)) return false;
			
			return true;
		}
		#endregion ToString/Parse
	}
	
	// <summary>
	//刷新商城M2A;
	// </summary>
	public class M2A_RefreshShop :ProtocolBase
	{
		/// <summary>
		/// Has no fields of its own, so its binary and text forms hold only the optional ID and the
		/// base members.
		/// </summary>
		public M2A_RefreshShop()
		{
			ID = ProtocolID.M2A_RefreshShop;
		}

		#region Pack/Unpack
		public override void DefaultPack(bool packID) 
		{
			var PackTokenSrc = new BinaryPacker();
			if(packID)
			{
				PackTokenSrc.PackU32((uint)ID);
			}
			PackMembers(ref PackTokenSrc);
			Data = PackTokenSrc.GetBuffer();
		}

		public override void PackMembers (ref BinaryPacker packer) 
		{
			base.PackMembers (ref packer);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) 
		{
			var UnpackTokenSrc = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
				ID = (ProtocolID)UnpackTokenSrc.GetU32();
			}
			UnpackMembers(ref UnpackTokenSrc);
			UnpackedIndex = UnpackTokenSrc.Index;
		}
		
		public override void UnpackMembers(ref  BinaryUnpacker Unpacker) 
		{
			base.UnpackMembers(ref Unpacker);
		}
		#endregion Pack/Unpack

		#region ToString/Parse
		public override string DefaultToString() 
		{
			string Value = base.DefaultToString();
			if (Value != string.Empty)
			{
				Value = "{" + Value + "},";
			}
			else
			{
				Value = "{},";
			}
			// The text form is just the wrapped base part, or "{}," when the base text is empty.
			return Value;
		}

		public override bool DefaultParse(ref string p) 
		{
			if (p == string.Empty) return true;
			if (p[0] == '{')
			{
				p = p.Substring(1);
				if (!base.DefaultParse(ref p)) return false;
				
				int ArrayIndex = p.IndexOf("},");
				if (ArrayIndex >= 0) {
                    p = p.Substring(ArrayIndex+2);
                }
			}
			return true;
		}
		#endregion ToString/Parse
	}

	//游戏服刷新商城A2M;
	public class A2M_RefreshShop : ProtocolBase
	{
		/// <summary>
		/// All seven product lists start as zero-length arrays rather than null, so a freshly built
		/// message already has a value for every list that PackArray and ArrayToString receive.
		/// </summary>
		public DB_SHOP_ITEM_DATA[] pointProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] charmProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] pvpProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] randomProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] moneyProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] pveProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] specialProducts = new DB_SHOP_ITEM_DATA[0];
		public A2M_RefreshShop()
		{
			ID = ProtocolID.A2M_RefreshShop;
		}

		#region Pack/Unpack
		public override void DefaultPack(bool packID) 
		{
			var PackTokenSrc = new BinaryPacker();
			if(packID)
			{
				PackTokenSrc.PackU32((uint)ID);
			}
			PackMembers(ref PackTokenSrc);
			Data = PackTokenSrc.GetBuffer();
		}

		/// <summary>
		/// Lists are written in a fixed order, points through special. UnpackMembers and both text
		/// methods use the same order, and position rather than name tells the lists apart on the
		/// wire.
		/// </summary>
		public override void PackMembers (ref BinaryPacker packer) 
		{
			base.PackMembers (ref packer);
			packer.PackArray(pointProducts);
			packer.PackArray(charmProducts);
			packer.PackArray(pvpProducts);
			packer.PackArray(randomProducts);
			packer.PackArray(moneyProducts);
			packer.PackArray(pveProducts);
			packer.PackArray(specialProducts);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) 
		{
			var UnpackTokenSrc = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
				ID = (ProtocolID)UnpackTokenSrc.GetU32();
			}
			UnpackMembers(ref UnpackTokenSrc);
			UnpackedIndex = UnpackTokenSrc.Index;
		}
		
		/// <summary>
		/// Each field is replaced by the array the unpacker returns, read as DB_SHOP_ITEM_DATA
		/// elements in the same list order PackMembers used.
		/// </summary>
		public override void UnpackMembers(ref  BinaryUnpacker Unpacker) 
		{
			base.UnpackMembers(ref Unpacker);
			pointProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			charmProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			pvpProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			randomProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			moneyProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			pveProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			specialProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
		}
		#endregion Pack/Unpack

		#region ToString/Parse
		public override string DefaultToString() 
		{
			string Value = base.DefaultToString();
			if (Value != string.Empty)
			{
				Value = "{" + Value + "},";
			}
			else
			{
				Value = "{},";
			}
			// Each list's text comes from ArrayToString and gets its own trailing comma, matching
			// one ParseArray call per list in DefaultParse.
			Value += ProtocolBase.ArrayToString(pointProducts) + ",";
			Value += ProtocolBase.ArrayToString(charmProducts) + ",";
			Value += ProtocolBase.ArrayToString(pvpProducts) + ",";
			Value += ProtocolBase.ArrayToString(randomProducts) + ",";
			Value += ProtocolBase.ArrayToString(moneyProducts) + ",";
			Value += ProtocolBase.ArrayToString(pveProducts) + ",";
			Value += ProtocolBase.ArrayToString(specialProducts) + ",";
			return Value;
		}

		public override bool DefaultParse(ref string p) 
		{
			if (p == string.Empty) return true;
			if (p[0] == '{')
			{
				p = p.Substring(1);
				if (!base.DefaultParse(ref p)) return false;
				
				int ArrayIndex = p.IndexOf("},");
				if (ArrayIndex >= 0) {
                    p = p.Substring(ArrayIndex+2);
                }
			}
			// ParseArray takes its target as out, so each list is overwritten by what that call
			// yields even when the call returns false. Lists after the failing one keep their
			// previous values.
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out pointProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out charmProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out pvpProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out randomProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out moneyProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out pveProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out specialProducts)) return false;
			return true;
		}
		#endregion ToString/Parse
	}
	
	//玩家请求获取商城道具;
	public class C2M_GetShopProduct : ProtocolBase
	{
		/// <summary>
		/// A single unsigned byte, so only 0 to 255 can be sent. It is not typed as TYPE, so no
		/// range check is made here.
		/// </summary>
		public byte ProductType;
		public C2M_GetShopProduct()
		{
			ID = ProtocolID.C2M_GetShopProduct;
		}

		#region Pack/Unpack
		public override void DefaultPack(bool packID) 
		{
			var PackTokenSrc = new BinaryPacker();
			if(packID)
			{
				PackTokenSrc.PackU32((uint)ID);
			}
			PackMembers(ref PackTokenSrc);
			Data = PackTokenSrc.GetBuffer();
		}

		public override void PackMembers (ref BinaryPacker packer) 
		{
			base.PackMembers (ref packer);
			packer.Pack_byte( ProductType );
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) 
		{
			var UnpackTokenSrc = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
				ID = (ProtocolID)UnpackTokenSrc.GetU32();
			}
			UnpackMembers(ref UnpackTokenSrc);
			UnpackedIndex = UnpackTokenSrc.Index;
		}
		
		public override void UnpackMembers(ref  BinaryUnpacker Unpacker) 
		{
			base.UnpackMembers(ref Unpacker);
			ProductType = Unpacker.Get_byte();
		}
		#endregion Pack/Unpack

		#region ToString/Parse
		public override string DefaultToString() 
		{
			string Value = base.DefaultToString();
			if (Value != string.Empty)
			{
				Value = "{" + Value + "},";
			}
			else
			{
				Value = "{},";
			}
			// The type byte in hex: 7 gives "7," and 255 gives "ff,".
			Value += ProductType.ToString("x") + ",";
			return Value;
		}

		public override bool DefaultParse(ref string p) 
		{
			if (p == string.Empty) return true;
			if (p[0] == '{')
			{
				p = p.Substring(1);
				if (!base.DefaultParse(ref p)) return false;
				
				int ArrayIndex = p.IndexOf("},");
				if (ArrayIndex >= 0) {
                    p = p.Substring(ArrayIndex+2);
                }
			}
				if (!ParseByte(ref p, ref ProductType)) return false;
			return true;
		}
		#endregion ToString/Parse
	}

	//玩家请求获取商城道具M2C;
	public class M2C_GetShopProduct : ProtocolBase
	{
		/// <summary>
		/// Written before the seven lists and read first, so in the reply a type byte always comes
		/// ahead of the product data.
		/// </summary>
		public byte ProductType;
		public DB_SHOP_ITEM_DATA[] pointProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] charmProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] pvpProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] randomProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] moneyProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] pveProducts = new DB_SHOP_ITEM_DATA[0];
		public DB_SHOP_ITEM_DATA[] specialProducts = new DB_SHOP_ITEM_DATA[0];
		public M2C_GetShopProduct()
		{
			ID = ProtocolID.M2C_GetShopProduct;
		}

		#region Pack/Unpack
		public override void DefaultPack(bool packID) 
		{
			var PackTokenSrc = new BinaryPacker();
			if(packID)
			{
				PackTokenSrc.PackU32((uint)ID);
			}
			PackMembers(ref PackTokenSrc);
			Data = PackTokenSrc.GetBuffer();
		}

		public override void PackMembers (ref BinaryPacker packer) 
		{
			base.PackMembers (ref packer);
			// The type byte comes first, then the seven lists in the same order as
			// A2M_RefreshShop, so after that byte the two messages share one list layout.
			packer.Pack_byte( ProductType );
			packer.PackArray(pointProducts);
			packer.PackArray(charmProducts);
			packer.PackArray(pvpProducts);
			packer.PackArray(randomProducts);
			packer.PackArray(moneyProducts);
			packer.PackArray(pveProducts);
			packer.PackArray(specialProducts);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) 
		{
			var UnpackTokenSrc = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
				ID = (ProtocolID)UnpackTokenSrc.GetU32();
			}
			UnpackMembers(ref UnpackTokenSrc);
			UnpackedIndex = UnpackTokenSrc.Index;
		}
		
		public override void UnpackMembers(ref  BinaryUnpacker Unpacker) 
		{
			base.UnpackMembers(ref Unpacker);
			ProductType = Unpacker.Get_byte();
			pointProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			charmProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			pvpProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			randomProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			moneyProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			pveProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
			specialProducts = Unpacker.GetArray_ProtocolBase<DB_SHOP_ITEM_DATA>();
		}
		#endregion Pack/Unpack

		#region ToString/Parse
		public override string DefaultToString() 
		{
			string Value = base.DefaultToString();
			if (Value != string.Empty)
			{
				Value = "{" + Value + "},";
			}
			else
			{
				Value = "{},";
			}
			Value += ProductType.ToString("x") + ",";
			Value += ProtocolBase.ArrayToString(pointProducts) + ",";
			Value += ProtocolBase.ArrayToString(charmProducts) + ",";
			Value += ProtocolBase.ArrayToString(pvpProducts) + ",";
			Value += ProtocolBase.ArrayToString(randomProducts) + ",";
			Value += ProtocolBase.ArrayToString(moneyProducts) + ",";
			Value += ProtocolBase.ArrayToString(pveProducts) + ",";
			Value += ProtocolBase.ArrayToString(specialProducts) + ",";
			return Value;
		}

		public override bool DefaultParse(ref string p) 
		{
			if (p == string.Empty) return true;
			if (p[0] == '{')
			{
				p = p.Substring(1);
				if (!base.DefaultParse(ref p)) return false;
				
				int ArrayIndex = p.IndexOf("},");
				if (ArrayIndex >= 0) {
                    p = p.Substring(ArrayIndex+2);
                }
			}
				// ProductType is parsed before the lists, so if it fails the method returns false
				// with every list still holding its earlier value.
				if (!ParseByte(ref p, ref ProductType)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out pointProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out charmProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out pvpProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out randomProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out moneyProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out pveProducts)) return false;
			if (!ParseArray<DB_SHOP_ITEM_DATA>(ref p, out specialProducts)) return false;

			return true;
		}
		#endregion ToString/Parse
	}
}
