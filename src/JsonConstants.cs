/// <summary>
/// Central list of the JSON field names exchanged with the game server, covering accounts,
/// matchmaking and duel moves, items and chests, friends and friendly matches, purchases, gifts,
/// rankings, surveys and ads. Holding the names as constants lets a renamed server field be changed
/// in one place for the code that uses them. Each one is a const, so its value is compiled into
/// every caller, and other assemblies that use it must be rebuilt after a change. Several constants
/// share one key string and so address the same field.
/// </summary>
public static class JsonConstants
{
    // 유저 인덱스
    public const string USER_ID = "user_idx";

    // 연동된 계정 ID
    public const string USER_LINKED_ID = "user_id";

    // 듀얼 인덱스
    public const string DUEL_ID = "duel_idx";

    /// <summary>
    /// Opponent identity and items use the match_user prefix in the key string, as OPPONENT_ITEMS
    /// does below.
    /// </summary>
    public const string OPPONENT_ID = "match_user_idx";

    // 게스트 ID
    public const string GUEST_ID = "guest_id";
    // 대기 번호
    public const string WAITING_NUMBER = "match_idx";

    /// <summary>
    /// The nested WaitingStatus enum lists integer status codes. Its explicit values fix each
    /// member's number, so reordering the members keeps the numbers unchanged.
    /// </summary>
    public const string WAITING_STATUS = "match_status";

    /// <summary>
    /// Turning a received integer into this enum needs a cast, and an undefined number such as 5
    /// still casts without error while matching no member.
    /// </summary>
    public enum WaitingStatus : int
    {
        Start = 0,
        Wait = 1,
        Drop = 2,
        NotEnoughGolds = 3,
        AIMatch = 4,
    }

    // 얼마나 남았는지 대충 알려줌(초 단위)
    public const string APPROXIMATE_REMAINED_SECONDS = "approximate_wait_time";


    public const string AI_TYPE = "ai_type";

    // 시드값
    public const string GAME_SEED = "seed_value";

    // 먼저 공격할 사람의 ID
    public const string FIRST_PLAYER_ID = "first_user";

    public const string OPPONENT_ITEMS = "match_user_items";
    /// <summary>
    /// The player's own items use a my_ prefix, where the opponent's use match_user_.
    /// </summary>
    public const string USER_ITEMS = "my_items";
    public const string ARENA = "arena";

    // 맵의 해시코드, 유저의 맵과 서버의 맵이 다르면 에러남
    public const string BOARD_HASH = "block_hash";

    // 다음 차례의 유저의 인덱스
    public const string NEXT_PLAYER_ID = "next_user";

    // 조작 유효성 확인용 응답
    public const string VALIDATE_RESULT = "block_check";


    // 각 팀 점수
    public const string MY_SCORE = "my_score";
    /// <summary>
    /// Unlike OPPONENT_ID and OPPONENT_ITEMS, the score and trophy keys use an opponent_ prefix.
    /// </summary>
    public const string OPPONENT_SCORE = "opponent_score";

    // 패킷 인덱스
    public const string PACKET_INDEX = "packet_index";

    public const string USED_ITEM_ID = "used_item_id";

    // 어떤 조작을 입력했는지
    public const string MOVE = "block_move";

    // 조작의 결과는 어땠는지
    public const string MOVE_RESULT = "move_check";

    // 조작의 성공 여부
    public const string MOVE_STATUS = "status";

    // 트로피 획득치
    public const string MY_TROPHY = "my_trophy";
    public const string OPPONENT_TROPHY = "opponent_trophy";
    public const string TROPHY_DIFF = "trophy_diff";

    public const string IS_CHEST_SLOT_FULL = "is_chest_slot_full";
    public const string IS_FRIENDLY_MATCH = "is_friendly_match";
    public const string CHEST_RANGE = "chest_range";
    public const string DUEL_WINNER = "duel_winner";

    public const string ITEM_ID = "item_id";
    public const string ITEM_TYPE = "item_type";
    public const string ITEM_LEVEL = "item_level";
    public const string ITEM_AMOUNT = "item_amount";


    // Market Items
    public const string CURRENCY = "currency";
    /// <summary>
    /// Gems are split into cash_gem and free_gem keys, in line with the separate cashGems and
    /// freeGems balances in RawCurrencyInfo. GEM, further down, is a different key.
    /// </summary>
    public const string GOLD = "gold";
    public const string CASH_GEM = "cash_gem";
    public const string FREE_GEM = "free_gem";
    public const string ITEM = "item";
    public const string MARKET_ITEM = "market_item";
    public const string AMOUNT = "amount";
    public const string PRICE = "price";

    // Card Items
    public const string CARD_ITEM = "card_item";
    public const string GRADE = "grade";
    public const string FOREACH_COLOR = "for_each_color";
    public const string CARD_ID = "card_id";
    public const string HAS_SLOT = "has_slot";
    public const string ITEM_EXP = "item_exp";
    public const string EQUIPPED_POSITION = "equipped_position";

    // 유저가 갖는 속성
    public const string COMBAT = "combat";
    public const string USER_LEVEL = "user_level";
    public const string USER_EXP = "user_exp";
    public const string USER_REQUIRE_EXP = "user_req_exp";

    // 유저의 트로피(점수 같은 거임)
    public const string TROPHY = "trophy";

    // 버전
    public const string VERSION = "version";

    // Chest Items
    public const string CHEST = "chest";
    public const string CHEST_ID = "chest_id";
    public const string CHEST_TYPE = "chest_type";
    public const string FREE_CHEST = "free_chest";
    public const string BLOCK_CHEST = "block_chest";
    public const string REWARD_CHEST = "reward_chest";
    public const string EARN_TIME = "earn_time";
    public const string OPEN_TIME = "open_time";
    public const string RESET_TIME = "reset_time";
    public const string BLOCKS = "blocks";
    public const string REQUIRE_BLOCKS = "req_block";
    public const string IS_OPENED = "is_opened";

    // 소셜 아이템들
    public const string KAKAO = "kakao";
    public const string KAKAO_ID = "kakao_id";

    // 여기서 말하는 소셜아이디는 Facebook, Google+ 같은 소셜 미디어가 사용하는 식별자
    public const string SOCIAL_ID = "social_id";
    public const string LINKED_ID = "linked_id";
    public const string NICKNAME = "nickname";
    /// <summary>
    /// KAKAO_NICKNAME uses the same key string as NICKNAME, just as MOVE_STATUS and STATUS both use
    /// status and FRIEND_LEVEL and LEVEL both use level. Code cannot tell such constants apart in a
    /// message.
    /// </summary>
    public const string KAKAO_NICKNAME = "nickname";
    public const string PROFILE_IMAGE = "profile_image_url";

    // 현재 하고 있는 대전의 상태를 식별하기 위한 값
    public const string STATUS = "status";

    // 유저
    public const string COLOR = "color";

    // 서버 시간
    public const string SERVER_TIME = "server_time";


    // 유저 통계
    public const string STATISTICS = "statistic";
    /// <summary>
    /// Statistic keys are singular even where the constant name is plural: VICTORIES is win and
    /// MAX_CARDS is max_card.
    /// </summary>
    public const string VICTORIES = "win";
    public const string PERFECT_VICTORIES = "perfect_win";
    public const string FOUND_CARDS = "found_card";
    public const string MAX_CARDS = "max_card";
    public const string HIGHEST_TROPHIES = "highest_trophy";

    // 튜토리얼 진행
    public const string TUTORIAL_PROGRESS = "tutorial_progress";

    // 유저가 요청으로 청구할 수 있으며 계류 중인 카드
    public const string REQUEST_CARD = "request_card";
    public const string MAX_AMOUNT = "max_amount";

    public const string GET_EXP = "get_exp";

    // 보호 상태인지 판별
    public const string IS_ACTIVATE = "is_activate";

    public const string RECORD = "record";
    public const string HASH = "hash";

    // 해금 요구치
    public const string REQUIRE_TABLE = "require_table";
    public const string ITEM_REQUIRE_EXP = "item_req_exp";

    // 값의 min max
    public const string MIN = "min_value";
    public const string MAX = "max_value";
    public const string GOLD_RANGE = "gold_range";
    public const string GEM_RANGE = "gem_range";
    public const string REQUIRE_TIME = "require_time";
    /// <summary>
    /// Several price-like constants map to keys ending in _value: this one is slot_value,
    /// GIVE_PRICE is give_value and CARD_SALE_VALUE is shop_value.
    /// </summary>
    public const string SLOT_REFUND_PRICE = "slot_value";
    public const string DECK_SIZE_BY_LEVEL = "deck_size_level";

    // 폴링 간격
    public const string POLLING_INTERVAL = "polling_interval";

    public const string ARENA_ID = "arena_id";

    public const string TURN_LIMIT = "turn_limit";
    public const string AVAILABLE_OS_TYPE = "available_os_type";
    public const string GIVE_PRICE = "give_value";
    public const string GIVE_EXP = "give_exp";
    public const string FRIENDLY_MATCH_BET_CANDIDATES = "friendly_match_bet_candidates";
    public const string DEVICE = "device";
    public const string ARENA_ARRAY = "arena_array";
    /// <summary>
    /// Lookups use the key string commingsoon_arena, whose spelling differs from the constant name,
    /// so only the string has to match the server.
    /// </summary>
    public const string COMINGSONN_ARENA = "commingsoon_arena";
    public const string USE_GEM = "use_gem";
    public const string CONTENT = "content";
    public const string GEM = "gem";
    public const string SLOT = "slot";
    public const string CARD = "card";
    public const string AUTO_MATCH = "auto_match";

    // 상점
    public const string PRODUCT_ID = "product_id";
    public const string PURCHASED_AMOUNT = "purchased_amount";

    public const string CARD_LIST = "card_list";
    public const string SLOT_LIST = "slot_list";
    public const string CARD_SALE_VALUE = "shop_value";
    public const string SHOP = "shop";


    // 친구 목록 정보
    public const string FRIEND_IDS = "friend_ids";
    /// <summary>
    /// Constant names and key strings do not follow one id/idx pattern: USER_ID maps to user_idx,
    /// while USER_LINKED_ID maps to user_id. Choose a constant by its key string, not its name.
    /// </summary>
    public const string FRIEND_IDX = "friend_idx";
    public const string FRIENDS_IDXS = "friends_idxs";
    public const string ID = "id";
    public const string IDX = "idx";
    public const string FRIEND_ID = "friend_id";
    public const string FRIEND_LEVEL = "level";

    public const string FRIENDS = "friends";
    public const string UNREGISTERED_FRIENDS = "unregistered_friends";

    public const string AVAILABLE_GIVE_COUNT = "available_give_count";
    public const string AVAILABLE_GIVE_GRADE = "available_give_total_grade";

    public const string AVAILABLE_GIVE_AMOUNT = "available_give_amount";
    public const string LIMIT_TIME = "limit_time";
    public const string BET = "bet";
    public const string IS_NEW = "is_new";

    public const string IS_ONLINE = "is_online";
    public const string ACCEPT_STATUS = "accept_status";
    public const string CHALLENGE = "challenge";
    public const string LOOKUP_INTERVAL = "lookup_interval";
    public const string RECEIVED_CARD = "received_card";
    public const string GOLD_DONATION = "gold_donation";

    public const string GIVE_GOLD = "give_gold";
    public const string GIVE_YET = "give_yet";
    public const string PURCHASE_ID = "purchase_id";
    public const string STORE_TYPE = "store_type";
    public const string TRANSACTION_ID = "transaction_id";
    public const string RECEIPT_DATA = "receipt_data";
    public const string SIGNATURE = "signature";
    /// <summary>
    /// ERROR_LOG and CHARGING_RESULT match by name the errorLog and chargingResult parameters of
    /// SendChargingError.
    /// </summary>
    public const string ERROR_LOG = "error_log";
    public const string CHARGING_RESULT = "charging_result";

    /// <summary>
    /// OLD_TOKEN and NEW_TOKEN match by name the parameters of RegisterNotificationToken.
    /// </summary>
    public const string OLD_TOKEN = "old_token";
    public const string NEW_TOKEN = "new_token";
    public const string LANGUAGE_TYPE = "lang_type";

    // 선물
    public const string GIFT = "gift";
    public const string GIFT_INDEX = "gift_idx";
    public const string GIFT_TYPE = "gift_type";
    public const string ITEM_CODE = "item_code";
    public const string GIFT_AMOUNT = "gift_amount";

    public const string SERVER_CONDITION = "server_condition";
    public const string SURVEY_CHECK = "survey_check";
    public const string RANKING = "ranking";
    public const string RANKING_LIST = "ranking_list";
    public const string RANK_REWARD = "user_reward";
    public const string RANK_TROPHY = "user_trophy";
    public const string RANKING_REWARD = "ranking_reward";
    public const string MY_RANK = "my_rank";
    public const string MY_REWARD = "my_reward";


    public const string FINAL_TROPHY = "final_trophy";
    public const string FINAL_RANKING = "final_ranking";

    public const string FINAL_REWARD = "final_reward";
    public const string REWARD_YN = "reward_yn";

    /// <summary>
    /// There are three answer keys, a1 to a3, while the Survey call takes its answers as a
    /// List&lt;int&gt;.
    /// </summary>
    public const string ANSWER_1 = "a1";
    public const string ANSWER_2 = "a2";
    public const string ANSWER_3 = "a3";
    public const string LEVEL = "level";

    public const string DEVICE_TYPE = "device_type";
    public const string JACKPOT = "jackpot";

    public const string INVITE_COUNT = "invite_count";

    public const string TUTORIAL_FINISH = "finish";

    /// <summary>
    /// OpenChest and PurchaseMarketItem each take an isTutorial flag whose name matches this key.
    /// </summary>
    public const string IS_TUTORIAL = "is_tutorial";

    /// <summary>
    /// The player's ad counters are exposed as LobbyPlayerInfo.adCount, a List&lt;int&gt;.
    /// </summary>
    public const string AD_COUNT = "ad_count";
    public const string AD_RATE = "ad_rate";

    public const string CHANGE_ACCOUNT = "change_account";
    public const string DEVICE_ID = "device_id";
}
