using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace jalleza {
    ///<summary>Represents a task that invokes a function and reports its outcome through a completion source.</summary>
    internal class ltnka:gtgvf,stkty {
        /// <summary>
        /// The result set on the completion source when the function has finished.
        /// </summary>
        private const int CompletionResult=-1;
        private Func<Task>_taskFunction;
        ///<summary>The function that is to be invoked in a task.</summary>
        private Func<Task>TaskFunction{get{return _taskFunction;}set{_taskFunction=value;}}
        private ecutt<int>_tcs;
        ///<summary>The completion source that receives the outcome of the function.</summary>
        public ecutt<int>idvwd{get{return _tcs;}private set{_tcs=value;}}
        ///<summary>
        ///Initializes a new instance of the <see cref = "ltnka"/> class.
        ///</summary>
        ///<param name = "func">The function that is to be invoked in a task</param>
        ///<param name = "tcs">The completion source that receives the outcome of the function.</param>
        public ltnka(Func<Task>func,ecutt<int>tcs) {
            // Only func is checked; a null tcs is stored as given.
            if((func==null?0:1)==0)
                throw new System.ArgumentNullException("func");
            TaskFunction=func;
            idvwd=tcs;
        }
        ///<summary>
        ///Initializes a new instance of the <see cref = "ltnka"/> class.
        ///</summary>
        ///<param name = "func">The function that is to be invoked in a task.</param>
        public ltnka(Func<Task> func):this(func,new ecutt<int>()){}
        ///<inheritdoc/>
        public wuvgf ctfgu {get{return wuvgf.moula;}}
        ///<summary>Invokes the function and completes <see cref="idvwd"/> with its outcome.</summary>
        public async Task iayoq() {
            try {
                await TaskFunction().ConfigureAwait(false);
                idvwd.stjdu(CompletionResult);
            } catch(Exception e) {
                idvwd.tcibw(e);
            }
        }
        ///<inheritdoc/>
        public virtual Task rfcuf(wlqon visitor) {
            return visitor.uabta(this);
        }
        ///<summary>Converts a function into a new instance of the <see cref = "ltnka"/> class.</summary>
        ///<param name = "func">The function that is to be invoked in a task.</param>
        public static implicit operator ltnka(Func<Task> func) {
            if((func==null?0:1)==0)
                throw new System.ArgumentNullException("func");
            return new ltnka(func);
        }
        ///<inheritdoc/>
        public oexfb tuhcj() {
            return xpesz.uyazh;
        }
        ///<inheritdoc/>
        public void qcahq() {
        }
    }
}
