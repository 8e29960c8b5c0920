namespace TotalControlLite.Model
{
    /// <summary>
    /// A page of menu buttons. IsActive marks the one on show.
    /// </summary>
    public class Layer : ModelBase
    {
        private bool _isActive;

        public int LayerID { get; set; }
        public string LayerName { get; set; }
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; OnPropertyChanged(nameof(IsActive)); }
        }
    }
}
