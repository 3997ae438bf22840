namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// Used internally by size dynamic control api to represent the value and type of a field
	/// </summary>
	public class FieldRepresentation
	{
		/// <summary>
		/// Whether the field can be written to (must be readable to be writeable)
		/// </summary>
		private bool canWrite;

		/// <summary>
		/// Initializes a new instance of the FieldRepresentation class
		/// </summary>
		public FieldRepresentation()
		{
		}

		/// <summary>
		/// Gets a value indicating whether the field can be written to
		/// </summary>
		public bool CanWrite
		{
			// CanWrite is true only when CanRead is also true, so setting CanWrite alone does not
			// make a field writable.
			get { return this.CanRead && this.canWrite; }

			// The stored flag is kept even while CanRead is false, and takes effect as soon as
			// CanRead becomes true.
			set { this.canWrite = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field can be read
		/// </summary>
		public bool CanRead { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is required or not
		/// </summary>
		public bool IsRequired { get; set; }

		/// <summary>
		/// Gets or sets the name of the field
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the display name of the field
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets the current value of the field
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// Gets or sets the key used to look the control representation for the field
		/// </summary>
		public string FieldType { get; set; }
	}
}
