namespace MultiCameraController.Models.States
{
    /// <summary>
    /// メッセージエリアに表示する情報
    /// </summary>
    public class Message
    {
        /// <summary>
        /// メッセージタイプ
        /// </summary>
        public MessageType MessageType { get; set; }

        /// <summary>
        /// メッセージボタンタイプ
        /// </summary>
        public MessageButtonType MessageButtonType { get; set; }

        /// <summary>
        /// メッセージの発行元
        /// </summary>
        public string? Source { get; set; }

        /// <summary>
        /// メッセージの文言
        /// </summary>
        public string? Sentence { get; set; }

        /// <summary>
        /// メッセージに付随するデータ
        /// </summary>
        public string? Payload { get; set; }

        /// <summary>
        /// アクションの送信を許可するかを示す値。
        /// NULLの場合、メッセージの発行元は検知しない。
        /// </summary>
        public bool? Confirmed { get; set; }
    }
}
