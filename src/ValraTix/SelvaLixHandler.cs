namespace ValraTix {
    /// <summary>
    /// Callback for a typed SelvaLix response, with T matching the request's payload type.
    /// </summary>
    public interface SelvaLixHandler<T> {
        void OnResponse(SelvaLix<T> response);
    }
}
