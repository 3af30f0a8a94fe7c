using System;

/// <summary>
/// GameServerError.cs는 TextResult와 AsyncResult의 상속대상이 된다.
/// 
/// 주의할 점은 txt 서버로 서버 상황을 체크하기에, 
/// 만약 존재하지 않는 에러 코드가 반환되면,
/// GameServerError에 에러 Enum을 추가해도, 
/// 결과는 Defined.CANNOT_FIND_RESPONSE_CODE가 나오게 된다.
/// IIS ->  Txt Server  -> GameServerError 클래스. 순으로 참고하길 바람
/// 
/// 또한, GameServerError의 생성자로 code를 넘겨줄 때, GameServerError.Defined에 존재하지 않으면,
/// 이는 INTERNAL_SERVER_ERROR로 간주한다.
/// </summary>
public class GameServerError
{
    /// <summary>
    /// 에러창에 에러 내용을 명시하는 Localization Key, 에러 코드와 독립적으로. (ex. " 비정상 패킷 ")
    /// 
    /// 단, 커스텀 텍스트가 필요한 경우, GameServerError 에게 그 메시지 키를 만들어서 고정시키고,
    /// 받는 상위 객체가 custom 에 대한 처리를 따로 하면 된다. 
    /// 이 경우에는 GameServerError.Defined 의 조건을 얼마든지 조정하여 필요한 곳에서 처리를 별도로 할 수 있게 변형해도 된다.
    /// </summary>
    const string DefaultErrorMessageKey = "CRITICAL_CUMMUNICATION_ERROR";
    
    /// <summary>
    /// Only negative values are used; ConvertToEnum maps any other code to INTERNAL_SERVER_ERROR.
    /// </summary>
    public enum Defined
    {
        // 음수면서 네트워크 클래스단의 에러              -1000 < Post System Error < -1
        CANNOT_ACCESS_TO_SERVER = -1, // 웹서버 접속 불가
        CHECKSUM_VALIDATION_FAILED = -2, // 체크섬 검사 실패
        CANNOT_FIND_RESPONSE_CODE = -3, // 서버 액션의 결과 코드 없음
        EMPTY_RESPONSE = -4,  // 호출은 정상이나 응답이 없음
        PACKET_DECRIPTION_FAILED = -5, // 암호화 패킷 복원 실패
        PARSE_ERROR = -6,

        INTERNAL_SERVER_ERROR = -9999,   // 내부 서비스 에러 ( 일반 ) 

        // Pvp Game Related Error
        // 매칭중, 혹은 배틀 도중에 통신에 문제가 생긴 경우
        CANNOT_FIND_OPPONENT = -1001,    // 상대 검색 실패
        OPPONENT_DISCONNECTED = -1002,  // 게임 도중 상대방이 끊김
        GAME_SYNC_DENIED = -1003,  // 게임 동기화 실패, 재시도 실패
        NOT_ENOUGH_GOLDS = -1004,  // 로비에서 이 에러가 나오면, 로비를 Refresh 시키고 팝업을 띄워주도록.
        FRIENDLY_MATCH_CANCELED = -1005,  // 친선전 취소
        PURCHASE_ERROR_INVALID_RECEIPT = -1006,
        NOT_ENOUGH_GOLDS_BUY_ITEM = -1007,  // Server에서 내려오지는 않고 이 에러가 나오면 로비를 Refresh 시키고 전술 구입 팝업을 띄워주도록.
        DISCONNECT_GAMEOVER = -1008,  // 게임 도중에 idle 1분 넘기고 결과가 disconnect가 됨.

        NICKNAME_VIOLATION = -5810
    }

    public readonly int code;  // 이쪽에서 관리하는 에러
    public readonly Defined type;

    /// <summary>
    /// Keeps the raw code even when the type falls back, so code and type can differ.
    /// </summary>
    public GameServerError(int code)
    {
        this.code = code;
        type = ConvertToEnum(code);
    }

    public GameServerError(Defined type, int code)
    {
        this.code = code;
        this.type = type;
    }

    public GameServerError(Defined type) : this(type, (int)type) { }

    static Defined ConvertToEnum(int code)
    {
        // -1004 gives NOT_ENOUGH_GOLDS; 5810 or -7 gives INTERNAL_SERVER_ERROR.
        var isNegativeDefinedEnum = code < 0 && Enum.IsDefined(typeof(Defined), code) == true;
        if (isNegativeDefinedEnum)
            return (GameServerError.Defined)code;

        // 음수가 아니거나, Enum에 정의되지 않는 코드의 경우 이 에러로 정의
        return GameServerError.Defined.INTERNAL_SERVER_ERROR;
    }

    /// <summary>
    /// The code is the enum value itself.
    /// </summary>
    public static GameServerError ErrorForTest(Defined type)
    {
        return new GameServerError(type, (int)type);
    }

    public override string ToString()
    {
        return Localization.Get(GetMessageKey());
    }

    /// <summary>
    /// Only the listed types have their own key, named after the enum member; every other type
    /// shares the default key.
    /// </summary>
    string GetMessageKey()
    {
        switch (type)
        {
            // 서버 통신 오류시 나타나는 메시지를 여기에 추가.
            case Defined.OPPONENT_DISCONNECTED:
            case Defined.CANNOT_FIND_OPPONENT:
            case Defined.NICKNAME_VIOLATION:
            case Defined.DISCONNECT_GAMEOVER:
            case Defined.CANNOT_ACCESS_TO_SERVER:
                return type.ToString();
            // 치명적 접속 에러일 경우 아래의 값으로 반환된다.
            default:
                return DefaultErrorMessageKey;
        }
    }

    /// <summary>
    /// Also true for any unknown code, since those map to this type.
    /// </summary>
    public bool isServerSideError
    {
        get
        {
            return type == Defined.INTERNAL_SERVER_ERROR;
        }
    }

    /// <summary>
    /// Hashes by type, matching equality between two errors.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)type;
    }

    /// <summary>
    /// An int is compared with code and a Defined with type, so an error with code 5 equals 5 and
    /// also equals another unknown error with code 7.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null) return false;

        if (base.Equals(obj))
            return true;

        if (obj is int)
            return (this == (int)obj);

        if (obj is Defined)
            return (this == (Defined)obj);

        var another = obj as GameServerError;

        return another != null && this == another;
    }

    /// <summary>
    /// Two errors compare by type, not by raw code.
    /// </summary>
    public static bool operator ==(GameServerError left, GameServerError right)
    {
        if (ReferenceEquals(left, null))
            return ReferenceEquals(right, null);

        if (ReferenceEquals(right, null))
            return false;

        return left.type == right.type;
    }

    public static bool operator !=(GameServerError left, GameServerError right)
    {
        return !(left == right);
    }


    public static bool operator ==(GameServerError left, Defined right)
    {
        if (ReferenceEquals(left, null))
            return false;

        return left.type == right;
    }

    public static bool operator !=(GameServerError left, Defined right)
    {
        return !(left == right);
    }

    public static bool operator ==(Defined left, GameServerError right)
    {
        return right == left;
    }

    public static bool operator !=(Defined left, GameServerError right)
    {
        return right != left;
    }


    /// <summary>
    /// Compares the raw code, not the type.
    /// </summary>
    public static bool operator ==(GameServerError left, int right)
    {
        if (ReferenceEquals(left, null))
            return false;

        return left.code == right;
    }

    public static bool operator !=(GameServerError left, int right)
    {
        return !(left == right);
    }

    public static bool operator ==(int left, GameServerError right)
    {
        return right == left;
    }

    public static bool operator !=(int left, GameServerError right)
    {
        return right != left;
    }
}
