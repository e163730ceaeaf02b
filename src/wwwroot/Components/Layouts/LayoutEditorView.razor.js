// Row reordering of the layout editor: follows the mouse over the rows, shows the bar at the gap
// where the row would go, and on release reports that gap to ReorderContainer(index, newIndex).
export function startRowDrag(handle, container, index, dotNetRef) {
    // The trailing ghost row takes no rows before it, so the last gap is the one before it.
    const rows = Array.from(container.children)
        .filter(row => row.classList.contains('editor-row') && !row.querySelector('.editor-row__container--ghost'));
    let newIndex = index;

    const onMove = event => {
        newIndex = rows.filter(row => {
            const box = row.getBoundingClientRect();
            return box.top + box.height / 2 < event.clientY;
        }).length;
        const top = newIndex < rows.length
            ? rows[newIndex].offsetTop
            : rows[rows.length - 1].offsetTop + rows[rows.length - 1].offsetHeight;
        handle.style.top = `${top}px`;
        handle.style.display = 'block';
    };

    const onUp = () => {
        document.removeEventListener('mousemove', onMove);
        document.removeEventListener('mouseup', onUp);
        handle.style.display = 'none';
        dotNetRef.invokeMethodAsync('ReorderContainer', index, newIndex);
    };

    document.addEventListener('mousemove', onMove);
    document.addEventListener('mouseup', onUp);
}
