/*
 * Declares a link that joins a source port to a target port and carries one object value between
 * them.
 */
namespace SageInternal
{
    public interface ISageNodeLink
    {
        ISageNodePort Source { get; }
        ISageNodePort Target { get; }

        object Value { get; }

        /// <summary>
        /// The caller passes the port the value comes from, and the method returns a bool.
        /// </summary>
        bool SetValue(ISageNodePort origin, object value);

        void Init();
        void PostInit();
        void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus);

        bool IsActive();
    }
}
