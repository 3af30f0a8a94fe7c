/// <summary>
/// Maps the store enum to and from its exact uppercase name. GetAppStoreTypeString returns an empty
/// string for any value outside the four listed. GetAppStoreTypeFromString compares
/// case-sensitively and returns NONE for any text it does not match, and a null argument throws on
/// Equals.
/// </summary>
public class AppStoreType {
	public enum Type {
		NONE				= 0,
		APPLE_APPSTORE		= 1,
		GOOGLE_PLAY			= 2,
		NAVER_APPSTORE		= 3,
	};
	
	public static string GetAppStoreTypeString(Type appStoreType) {
		switch (appStoreType) {
		case Type.NONE: 			return "NONE";
		case Type.APPLE_APPSTORE:	return "APPLE_APPSTORE";
		case Type.GOOGLE_PLAY:		return "GOOGLE_PLAY";
		case Type.NAVER_APPSTORE:   return "NAVER_APPSTORE";
		}
		return string.Empty;
	}
	
	public static Type GetAppStoreTypeFromString(string appStoreTypeString) {
		if (appStoreTypeString.Equals(GetAppStoreTypeString(Type.APPLE_APPSTORE))) {
			return Type.APPLE_APPSTORE;
		} else if (appStoreTypeString.Equals(GetAppStoreTypeString(Type.GOOGLE_PLAY))) {
			return Type.GOOGLE_PLAY;
		} else if (appStoreTypeString.Equals(GetAppStoreTypeString(Type.NAVER_APPSTORE))) {
			return Type.NAVER_APPSTORE;
		}
		return Type.NONE;
	}
}
