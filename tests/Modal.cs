using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The spreadsheet stand-ins keep static lists and WinForms wants one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileInOut.Tests
{
    /// <summary>
    /// Closes every modal window that opens while a test runs, so that none waits on a person: each
    /// in turn goes to the next expected action, which must close it; any other is closed unanswered.
    /// </summary>
    public abstract class ModalTest : IDisposable
    {
        readonly Queue<Action<Form>> m_Expected = new Queue<Action<Form>>();
        readonly Timer m_Timer = new Timer { Interval = 200 };
        Form m_Last;

        protected ModalTest()
        {
            m_Timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form == null || form == m_Last)
                    return;
                m_Last = form;
                if (m_Expected.Count > 0)
                    m_Expected.Dequeue()(form);
                else
                    form.Close();
            };
            m_Timer.Start();
        }

        protected void Expect(Action<Form> action)
        {
            m_Expected.Enqueue(action);
        }

        public void Dispose()
        {
            m_Timer.Dispose();
        }
    }
}
