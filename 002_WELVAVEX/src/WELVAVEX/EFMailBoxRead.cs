using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for marking mail read, limited to one category.
/// </summary>
public class EFMailBoxRead {

    public class Req : ReqBase {
        public int category;                // 같은 타입의 우편만.
        public long idx;                    // 전부 idx
	}; // Req
    
	public class Ack : AckBase {
        public int category;                // 같은 타입의 우편만.
        public long idx;                    // 전부 idx
	}; // Ack
}
}
