using System;
using UnityEngine;

/// <summary>
/// 플레이어의 입력처리 핸들러
/// </summary>
public interface InputController
{
    /// <summary>
    /// 입력 신호를 감시한다.
    /// 입력완료 버튼을 뜻하는 Confirm 메서드와 일치하지 않으면 값에 반영되지 않는다.
    /// 반영된 입력값은 굳은 명령을 뜻하는 Command 클래스로 변환되어
    /// onInput 콜백의 인자로 입력된다.
    /// </summary>
    void WaitForInput(Action<Command> onInput, ErrorResponse onError);

    /// <summary>
    /// 입력완료 버튼
    /// 보류중이던 명령을 최종 확정짓는다.
    /// 입력 신호는 특정 명령의 요구 지표로 변환되며, 이 명령은 서버로 전송된다.
    /// </summary>
    void Confirm(ErrorResponse onError);

    /// <summary>
    /// 입력 명령을 확정지었는가
    /// </summary>
    bool hasConfirmed { get; }

    /// <summary>
    /// 아이템 인벤토리 - 아이템 정보 설정할때 쓰는 핸들러.
    /// </summary>
    ItemInventory inventory { set; }

    /// <summary>
    /// Getter only, so callers can read this flag but never reset it here.
    /// </summary>
    bool showUsedItemPopup { get; }
}
