/*
 * Extends ErrorProvider so it remembers each control given an error through its own SetError,
 * letting HasErrors report whether any of them still shows a message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.Shared
{
  public class CustomErrorProvider : ErrorProvider
  {
    /// <summary>
    /// Each control is added once and never removed, so clearing an error with an empty string
    /// keeps the control listed.
    /// </summary>
    private List<Control> controls = new List<Control>();

    public CustomErrorProvider() : base() { }

    public CustomErrorProvider(ContainerControl container) : base(container) { }

    public CustomErrorProvider(IContainer container) : base(container) { }

    /// <summary>
    /// This hides rather than overrides the base method, so a call made through an ErrorProvider
    /// reference is not tracked.
    /// </summary>
    public void SetError(Control control, string error)
    {
      if (!this.controls.Contains(control))
      {
        this.controls.Add(control);
      }
      
      base.SetError(control, error);
    }

    /// <summary>
    /// Returns true at the first tracked control whose error is non-empty.
    /// </summary>
    public bool HasErrors()
    {
      foreach (Control control in controls)
      {
        if (!string.IsNullOrEmpty(GetError(control)))
        {
          return true;
        }
      }
      return false;
    }
  }
}
