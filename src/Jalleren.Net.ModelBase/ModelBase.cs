/*
 * Holds one free-form error string, separate from the per-field Errors dictionary.
 */
using System;

namespace Jalleren.Net.ModelBase
{
    public partial class ModelBase
    {
        public String Error { get; set; }
    }
}
