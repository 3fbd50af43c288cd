/*
 * Carries the server's reply to finishing an event-book entry: a one-byte result code, the updated
 * event-book record and the items that changed. It converts this data both ways, to and from a
 * binary buffer and to and from a brace-and-comma text form. Packing and unpacking walk the same
 * member order: base members first, then the result, the record and the item array. A change on
 * one side must be mirrored on the other, and in the text form too.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 完成图鉴事件返回
    /// </summary>
    public class M2C_FinishEventBook : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// Unnumbered members take the values 0 to 3 in order, so cResult's default of 0 reads
            /// as SUCCESS.
            /// </summary>
            SUCCESS,
            NOT_HAVE_MONEY,
            REQUIRE_NOT_ENOUGH,
            NOT_EVENT,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 更新的图鉴事件
        /// </summary>
        public DB_EVENTBOOK_DATA UpdateEventBookData = new DB_EVENTBOOK_DATA();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] UpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // This is a plain cast with no range check, so a byte such as 7 that matches no member
            // still comes back, as an unnamed RESULT value.
            get { return (RESULT)cResult; }
        }

        public M2C_FinishEventBook()
        {
            ID = ProtocolID.M2C_FinishEventBook;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// With packID false the buffer starts directly with the members, so the reader must
			// call DefaultUnpack with unpackID false as well.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(cResult);//返回结果
			packer.PackProtocolBase(UpdateEventBookData, false);//更新的图鉴事件
			packer.PackArray((ProtocolBase[])UpdateItem);//更新的道具
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Records how far reading got, so a caller holding a larger buffer can tell where this
            // message's bytes end.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//返回结果
			UpdateEventBookData = Unpacker.GetProtocolBase<DB_EVENTBOOK_DATA>(false);//更新的图鉴事件
			UpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Numbers are written in hexadecimal, so a result of 10 appears as "a".
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += "{" + UpdateEventBookData.ToString() + "}" + ",";//更新的图鉴事件
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateItem) + ",";//更新的道具
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Skips past the first "}," that closes the base section; if none is found, p is
				// left where the base parse stopped.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<DB_EVENTBOOK_DATA>(ref p, out UpdateEventBookData))//更新的图鉴事件
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out UpdateItem))//更新的道具
				return false;
			
            return true;
        }
    }
}
